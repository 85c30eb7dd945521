/*
 * Polls the local client service on each monitor pass and records the results in
 * CurrentContext.StateManager. The MonitorImpl override sends every pass to CheckConnectivity.
 * That method first checks the service connection, then queries its status and auth state, then
 * checks the server connection, rebuilding the server client when needed. On the pass flagged as
 * initialization it also raises OnAppStart, but only if the service was reachable.
 */
using System;
using System.Threading;
using SYRERIX.Common.Tracing;
using log4net;
using MelmeLin.Client.Interfaces;
using SYRERIX.Common.Host;
using MelmeLin.Common;
using MelmeLin.Transport;
using MelmeLin.Client.ControlRemoteClient;

namespace MelmeLin.Client.UI.Extensibility
{
    public class ConnectivityMonitor : ThreadMonitor
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(ConnectivityMonitor));

        private ConnectivityMonitorSettings _settings;

        private EConnectionState m_LastConnected;

        private EventHandler _onAppStart;

        public event EventHandler OnAppStart
        {
            [Trace]
            add
            {
                // Lock-free subscription: the combined delegate is swapped in only if the field
                // still holds the value it was built from. If another thread changed the field in
                // between, the loop retries with the newly observed value, so no concurrent
                // subscriber is lost.
                EventHandler expected;
                EventHandler combined;
                EventHandler current = _onAppStart;
                do
                {
                    expected = current;
                    combined = (EventHandler)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange<EventHandler>(ref _onAppStart, combined, expected);
                }
                while (current != expected);
            }
            [Trace]
            remove
            {
                // Same compare-and-swap retry as the add accessor, applied to removal.
                EventHandler expected;
                EventHandler reduced;
                EventHandler current = _onAppStart;
                do
                {
                    expected = current;
                    reduced = (EventHandler)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange<EventHandler>(ref _onAppStart, reduced, expected);
                }
                while (current != expected);
            }
        }

        /// <summary>
        /// The settings argument is dereferenced for the base constructor before this body runs, so
        /// it must not be null.
        /// </summary>
        [Trace]
        public ConnectivityMonitor(ConnectivityMonitorSettings settings)
            : base(settings.Timeout)
        {
            _settings = settings;
            Logger.DebugFormat("Timeout: {0}", _settings.Timeout);
            Logger.DebugFormat("Client: {0}", _settings.Client);
            Logger.DebugFormat("WsClient: {0}", _settings.WsClient);
        }

        [Trace]
        protected override ILog Logger
        {
            get { return _logger; }
        }

        [Trace]
        protected override void MonitorImpl(bool initialization)
        {
            CheckConnectivity(initialization);
        }

        public EConnectionState LastConnectedStatus
        {
            [Trace]
            get
            {
                return m_LastConnected;
            }
        }

        [Trace]
        private void CheckConnectivity(bool initialization)
        {
            try
            {
                // When the service is unreachable, the status and auth state are reported as null.
                // The server check and OnAppStart are skipped on this pass, so an initialization
                // pass that fails here never raises the event.
                if (!_settings.Client.Connected)
                {
                    Logger.Debug("Connected to service: false");
                    CurrentContext.StateManager.SetConnectedToService(false, null, null);
                }
                else
                {
                    Logger.Debug("Connected to service: true");
                    // These are nullable so a failed query still gets reported, as null. Each
                    // query has its own try block, so one failure does not hide the other's
                    // result.
                    EComponentStatus? clientStatus = null;
                    EAuthState? authState = null;
                    try
                    {
                        clientStatus = _settings.Client.GetStatus();
                    }
                    catch (Exception exception)
                    {
                        Logger.Error("Unable to obtain client service logical status", exception);
                    }
                    try
                    {
                        authState = _settings.Client.WorkstationAuthState();
                    }
                    catch (Exception exception)
                    {
                        Logger.Error("Unable to obtain client service logical status", exception);
                    }
                    Logger.DebugFormat("Service status: {0}", clientStatus);
                    Logger.DebugFormat("Station auth state: {0}", authState);
                    CurrentContext.StateManager.SetConnectedToService(true, clientStatus, authState);

                    // CheckReconfiguration may replace _settings.ConnectClient, so the ServerName
                    // read below comes from whichever client is current after that call.
                    var connectedToServer = CheckReconfiguration(_settings.ConnectClient.Connected);

                    Logger.DebugFormat("Connected to server: {0}", connectedToServer);
                    // The server name stays empty unless the server connection is confirmed.
                    var serverName = "";
                    if (connectedToServer)
                        serverName = _settings.ConnectClient.ServerName;
                    CurrentContext.StateManager.SetConnectedToServer(connectedToServer, serverName);

                    //Раз соединение положительное, уведомляем защикленный на прочитку метод о готовности всего.
                    if (initialization)
                        Helpers.RaiseEventSyncAndSafe(_onAppStart, this);
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Плудничок для проверки пререконфигурации, проверяем подключение к **ConnectivityService** хоста
        /// Если подключения нет, подключаемся заново в данном проходе проверки состояния соединения
        /// </summary>
        [Trace]
        private bool CheckReconfiguration(bool connectedToServer)
        {
            // If the current client reports not connected, a new ConnectivityClient for
            // Config.ServiceAddressConnectivity is stored in the settings and its Connected value
            // becomes the result. For example, an input of false with a reachable host gives a
            // fresh client and true; an input of true is returned unchanged.
            if (!connectedToServer)
            {
                _settings.ConnectClient = new ConnectivityClient(Config.ServiceAddressConnectivity);
                return _settings.ConnectClient.Connected;
            }
            else
                return connectedToServer;
        }
    }
}
