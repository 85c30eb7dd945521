using System;
using MelmeLin.Transport;
using SYRERIX.Common.Host;

namespace MelmeLin.Client.UI.Extensibility.StateManager
{
    /// <summary>
    /// Unknown is the default value, before the connection has been checked.
    /// </summary>
    public enum EConnectionState
    {
        Unknown,
        Yes,
        No
    }

    /// <summary>
    /// Tracks the client's displayed state from its server and service connections.
    /// </summary>
    public interface IStateManager
    {
        /// <summary>
        /// Перемена отображаемого состояния
        /// </summary>
        event EventHandler<StateEventArgs> OnStateChanged;

        /// <summary>
        /// Текущее состояние клмента
        /// </summary>
        StateInfo CurrentState { get; }

        /// <summary>
        /// Связь с сервером
        /// </summary>
        /// <param name="connected"></param>
        /// <param name="serverName"></param>
        void SetConnectedToServer(bool connected, string serverName);

        /// <summary>
        /// Связь с сервисом
        /// </summary>
        /// <param name="connected"></param>
        /// <param name="serviceStatus">Статус сервиса. Поле нужно лишь тогда, когда connected равняется true</param>
        /// <param name="stationAuthState">Состояние станции. Поле нужно лишь тогда, когда connected равняется true</param>
        void SetConnectedToService(bool connected, EComponentStatus? serviceStatus = null, EAuthState? stationAuthState = null);
    }
}
