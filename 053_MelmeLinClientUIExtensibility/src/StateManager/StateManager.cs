using System;
using SYRERIX.Common;
using SYRERIX.Common.Host;
using SYRERIX.Common.Tracing;
using MelmeLin.Transport;
using MelmeLin.Transport.STS;
using MelmeLin.Common;

namespace MelmeLin.Client.UI.Extensibility.StateManager
{
	/// <summary>
	/// Менеджер состояния окна
	/// </summary>
	public class StateManager : IStateManager
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		[Trace]
		public StateManager()
		{
			// One lock guards all five state fields so snapshots and updates never see a
			// half-applied change.
			_locker = new object();
		}

		#region Реализация IStateManager

		/// <summary>
		///  Текущее состояние
		/// </summary>
		[Trace]
		public StateInfo CurrentState
		{
			get
			{
				lock (_locker)
				{
					// Returns a new snapshot under the lock; later changes never alter an instance
					// already handed out.
					return CreateStateInfo();
				}
			}
		}

		/// <summary>
		/// Вызывается при изменении состояния
		/// </summary>
		public event EventHandler<StateEventArgs> OnStateChanged;


		/// <summary>
		/// Устанавливает признак подключения клиента к серверу
		/// </summary>
		/// <param name="connected">признак подключения клиента</param>
		/// <param name="serverName">Имя сервера к которому подключен клиент</param>
		[Trace]
		public void SetConnectedToServer(bool connected, string serverName)
		{
			lock (_locker)
			{
				// The snapshot is taken before any field changes so the event carries the true
				// previous state.
				var lastState = CreateStateInfo();

				var oldConnected = _connectedToServer;
				var oldServerName = _serverName;
				_connectedToServer = connected ? EConnectionState.Yes : EConnectionState.No;
				_serverName = serverName;

				var currentState = CreateStateInfo();

				// При подключении к серверу передаем в левый серви информацию о конфигурации.
				if (connected && oldConnected != EConnectionState.Yes)
				{
					// This call runs inside the lock, so a slow or blocking proxy call stalls
					// every other state read and update.
					CurrentContext.WsProxy.UpdateConfiguration(Config.BaseStsAddress, Config.ServiceAddressFederation, Config.NeedReconfiguration);
				}

				// Repeated identical reports raise no event; a change of server name alone still
				// does.
				if (oldConnected != _connectedToServer || oldServerName != _serverName)
				{
					// Raised asynchronously while the lock is held; the snapshots are already
					// built, so handlers get consistent states.
					MelmeLin.Common.Helpers.RaiseEventAsyncAndSafe(OnStateChanged, this, new StateEventArgs(currentState, lastState));
				}
			}
		}

		/// <summary>
		/// Устанавливает признак подключения клиента к локальному сервису
		/// </summary>
		/// <param name="connected">признак подключения клиента к локальному сервису</param>
		/// <param name="serviceStatus">Текущий статус сервиса</param>
		/// <param name="stationAuthState">Статус аутентификации рабочей станции (фатальные ошибки)</param>
		[Trace]
		public void SetConnectedToService(bool connected, EComponentStatus? serviceStatus = null, EAuthState? stationAuthState = null)
		{
			lock (_locker)
			{
				var lastState = CreateStateInfo();

				var oldConnecttedToService = _connectedToService;

				_connectedToService = connected ? EConnectionState.Yes : EConnectionState.No;
				// On disconnect the status and auth state are forced to null, discarding whatever
				// was passed in.
				_serviceStatus = connected ? serviceStatus : null;
				_workstationAuthState = connected ? stationAuthState : null;

				var currentState = CreateStateInfo();

				// Nullable comparison: null and a value count as different, so moving from no
				// status to any status raises the event.
				if (oldConnecttedToService != _connectedToService
				    || lastState.ServiceStatus != _serviceStatus
				    || lastState.WorkstationAuthState != _workstationAuthState)
				{
					MelmeLin.Common.Helpers.RaiseEventAsyncAndSafe(OnStateChanged, this, new StateEventArgs(currentState, lastState));
				}
			}
		}

		#endregion

		/// <summary>
		/// Создает информацию о состоянии окна
		/// </summary>
		/// <returns></returns>
		private StateInfo CreateStateInfo()
		{
			return new StateInfo
			{
				ConnectedToServer = _connectedToServer,
				ConnectedToService = _connectedToService,
				ServiceStatus = _serviceStatus,
				WorkstationAuthState = _workstationAuthState,
				ServerName = _serverName,
			};
		}

		private readonly object _locker;
		private EConnectionState _connectedToServer;
		private EConnectionState _connectedToService;
		private EComponentStatus? _serviceStatus;
		private EAuthState? _workstationAuthState;
		private string _serverName;
	}
}
