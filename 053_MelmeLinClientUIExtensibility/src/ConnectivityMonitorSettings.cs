using System;
using MelmeLin.Client.ControlRemoteClient;
using MelmeLin.Client.Interfaces;
using MelmeLin.Transport;
using SYRERIX.Common.Host;


namespace MelmeLin.Client.UI.Extensibility
{
    /// <summary>
    /// Настройки монитора присутствия сервера подключений
    /// </summary>
    public class ConnectivityMonitorSettings
    {
        #region Properties
		
		/// <summary>
        /// Множитель таймаута
        /// </summary>
		/// <value>
		/// оставить pubic  т.к. в класс для монитора
		/// </value>
		public Int32 Timeout;

        /// <summary>
        /// Клиент
        /// </summary>
        /// <value>
        /// оставить pubic  т.к. в класс для монитора
        /// </value>
        public ControlClient Client;

        /// <summary>
        /// Клиент  - менеджера подлключений
        /// </summary>
        /// <value>
        /// оставить pubic  т.к. в класс для монитора
        /// </value>
        public IClientManager WsClient;

        /// <summary>
        /// Fields are public so that the monitor can set them directly.
        /// </summary>
        public ConnectivityClient ConnectClient;

        /// <summary>
        /// Метод получения описания статуса
        /// </summary>
        /// <value>
        /// оставить pubic  т.к. в класс для монитора
        /// </value>
        public Func<EComponentStatus?, String> GetLocalStatusName;
        #endregion
    }

    /// <summary>
    /// Carries an exception in an event.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        public Exception Exception;
    }

    /// <summary>
    /// Carries the connection state and the status of the client service, which may be null, in an
    /// event.
    /// </summary>
    public class LastConnectedEventArgs : EventArgs
    {
        public EConnectionState State;
        public EComponentStatus? ClientServiceStatus;
    }

    /// <summary>
    /// Adds a code and a message to the connection details for security errors.
    /// </summary>
    public class SecurityExceptionEventArgs : LastConnectedEventArgs
    {
        public string code;
        public string message;
    }
}
