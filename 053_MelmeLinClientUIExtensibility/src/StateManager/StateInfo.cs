using System;
using System.ServiceModel;
using MelmeLin.Transport;
using MelmeLin.Transport.STS;
using SYRERIX.Common.Host;

namespace MelmeLin.Client.UI.Extensibility.StateManager
{
	/// <summary>
	///     Параметры для события измениния состояния
	/// </summary>
	public class StateEventArgs : EventArgs
	{
		private readonly StateInfo _currentState;
		private readonly StateInfo _lastState;

		public StateEventArgs(StateInfo currentState, StateInfo lastState)
		{
			// Both states must be non-null, so handlers can compare current and last state without
			// null checks.
			SYRERIX.Common.Helpers.CheckNull(currentState, "CurrentState");
			SYRERIX.Common.Helpers.CheckNull(lastState, "LastState");

			_currentState = currentState;
			_lastState = lastState;
		}

		public StateInfo CurrentState
		{
			get { return _currentState; }
		}

		public StateInfo LastState
		{
			get { return _lastState; }
		}
	}

	/// <summary>
	///     Состояние окна
	/// </summary>
	public class StateInfo
	{
		/// <summary>
		/// Returns a fresh instance on every read, so callers may mutate the result without
		/// affecting other users. Unknown rather than No marks that no connection report has
		/// arrived yet.
		/// </summary>
		static public StateInfo DefaultStateInfo
		{
			get
			{
				return new StateInfo
				{
					ConnectedToService = EConnectionState.Unknown,
					ConnectedToServer = EConnectionState.Unknown,
					ServiceStatus = null,
					WorkstationAuthState = null,
					ServerName = null,
				};
			}
		}

		/// <summary>
		///     Признак того, что клиент подключен к серверу приложений
		/// </summary>
		public EConnectionState ConnectedToServer;

		/// <summary>
		///     Признак того, что подключение клиента к локальному сервису установлено
		/// </summary>
		public EConnectionState ConnectedToService;

		/// <summary>
		///     Состояние компонентов клиента
		/// </summary>
		public EComponentStatus? ServiceStatus;

		/// <summary>
		///     Состояние аутентификации рабочей станции на сервере
		/// </summary>
		public EAuthState? WorkstationAuthState;

		/// <summary>
		///     Сервер к которому подключен клиент
		/// </summary>
		public string ServerName;

		public override string ToString()
		{
			return string.Format(
				"ConnectedToService: '{0}', ConnectedToServer: '{1}', ServiceStatus: '{2}', WorkstationAuthState: '{3}', ServerName: '{4}'",
				ConnectedToService, ConnectedToServer, ServiceStatus, WorkstationAuthState, ServerName);
		}

		/// <summary>
		///     Статус клиента, при котором доступно закрытие сессии (без проверки подключения к СП)
		/// </summary>
		public bool AvaliableForStaySessionOpened
		{
			get
			{
				// Checks only the local service and its component status, ignoring the server
				// connection, so a session can stay open while the server is unreachable.
				return ConnectedToService == EConnectionState.Yes && ServiceStatus != null &&
				       ServiceStatus.Value == EComponentStatus.AllWsOk;
			}
		}

		/// <summary>
		///     Статус клиента, при котором доступно открытие сессии
		/// </summary>
		public bool AvaliableForOpenSession
		{
			get
			{
				// Requires both connections plus AllWsOk; a null ServiceStatus, as after a service
				// disconnect, always blocks opening a session.
				return ConnectedToService == EConnectionState.Yes
				       && ConnectedToServer == EConnectionState.Yes
				       && ServiceStatus != null
				       && ServiceStatus.Value == EComponentStatus.AllWsOk;
			}
		}
	}
}
