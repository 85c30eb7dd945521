/*
 * Runs four background monitors for notifications, profiles, workstation and updates as one
 * service component, and routes their log records into the Windows event log. It also hands a
 * single pending workstation command from a server-side caller to client-side pollers.
 * ExecuteWorkstationCommand publishes the command with a new correlation id and waits; pollers
 * fetch it through GetWorkstationCommand and answer through SendWorkstationCommandResult, which
 * accepts only a matching id. The static _lockServerSide lets one command be pending at a time,
 * and _lockClientSide guards the command, id and result fields that both sides share.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Admin.Interfaces.Entities;
using SYRERIX.Common.Host.Interfaces;
using MelmeLin.Client.Dispatcher.Localization;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common;    
using MelmeLin.Common.Interfaces;
using MelmeLin.Transport;
using SYRERIX.Common.Host;
using SYRERIX.Common.Tracing;
using log4net;
using MelmeLin.Common.WCF.Extensions;

namespace MelmeLin.Client.Components
{
    public class Dispatcher : UnboundComponentWithEvents, IDispatcher
    {
        #region members

        /// <summary>
        /// Returned by Name as this component's name.
        /// </summary>
        public static string c_Name = "Dispatcher";
        private readonly ICommandContext _context;
        private DispatcherConfig _config;
        private readonly ITransportManager _transportManager;
        private readonly INotificationStore _notificationStore;
        private readonly IProfileStore _profileStore;
        private readonly IExtensionManager _extensionManager;

        /// <summary>
        /// Logger named after the type's short name, used for debug and error traces.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Dispatcher).Name);

        /// <summary>
        /// Target of AddRecordToEventlog; its log name and source are set at the end of the
        /// constructor.
        /// </summary>
        private readonly EventLog _eventLog;
        /// <summary>
        /// The four monitors are built once in the constructor, started in order by InternalStart
        /// and stopped together by InternalStop.
        /// </summary>
        private readonly NotificationMonitor _notificationMonitor;
        private readonly ProfileMonitor _profileMonitor;
        private readonly WorkstationMonitor _workstationMonitor;
        private readonly UpdateMonitor _updateMonitor;

        /// <summary>
        /// The pending command, or null when none is pending; it is set, cleared and read only
        /// under _lockClientSide.
        /// </summary>
        private WorkstationCommand _command;
        /// <summary>
        /// Correlation id of the pending command; Guid.Empty means no command is pending.
        /// </summary>
        private Guid _correlationId;
        /// <summary>
        /// Result of the pending command, null until an answer arrives; the waiting loop in
        /// ExecuteWorkstationCommand polls it without taking a lock.
        /// </summary>
        private WorkstationCommandResult _result;

        /// <summary>
        /// Serializes whole ExecuteWorkstationCommand calls; being static, it is shared by every
        /// Dispatcher instance, as is _lockClientSide.
        /// </summary>
        private static readonly object _lockServerSide = new object();
        private static readonly object _lockClientSide = new object();

        #endregion

        #region ctor

        /// <summary>
        /// The transport manager and notification store are fetched before the monitors that take
        /// them are built. The profile store is created here and shared by the profile and update
        /// monitors. Only three monitors have their log records routed to the event log.
        /// </summary>
        public Dispatcher(ICommandContext context, IConfigManager configManager)
        {
            _eventLog = new EventLog();
            _context = context;
            _config = new DispatcherConfig(configManager);
            _transportManager = _context.GetComponent<ITransportManager>();
            _notificationStore = _context.GetComponent<INotificationStore>();
            _profileStore = new ProfileStore();
            _extensionManager = context.GetComponent<IExtensionManager>();
            _notificationMonitor = new NotificationMonitor(_transportManager, _notificationStore);
            _profileMonitor = new ProfileMonitor(_transportManager, _profileStore);
            _workstationMonitor = new WorkstationMonitor(_transportManager, this, _extensionManager);
            _notificationMonitor.NewLogRecord += NotificationMonitorOnNewLogRecord;
            _profileMonitor.NewLogRecord += NotificationMonitorOnNewLogRecord;
            _workstationMonitor.NewLogRecord += NotificationMonitorOnNewLogRecord;
            _updateMonitor = new UpdateMonitor(_profileStore, _notificationStore, _transportManager);
            _eventLog.Log = _context.EventLogName;
            _eventLog.Source = "JMS Client Log";
        }

        #endregion

        #region UnboundComponent override

        /// <summary>
        /// Category passed to every event log entry written by AddRecordToEventlog.
        /// </summary>
        protected short EVENTLOG_CATEGORY_ID
        {
            [Trace]
            get { return 1; }
        }

        public override string Name
        {
            [Trace]
            get { return c_Name; }
        }

        public override IComponentConfig Config
        {
            [Trace]
            get { return _config; }
        }

        [Trace]
        public override void OnStart()
        {
            // Monitors are started before the service start notification is queued.
            InternalStart();
            _notificationStore.AddNotification(new Notification
            {
                Type = (int)NotificationType.ClientServiceStart,
                EventCategotyCode = EventCategoriesMap.CLIENT_SERVICE
            });
        }

        [Trace]
        public override void OnStop()
        {
            // The finish notification is queued while the monitors are still running, then they
            // are stopped.
            _notificationStore.AddNotification(new Notification
            {
                Type = (int)NotificationType.ClientServiceFinish,
                EventCategotyCode = EventCategoriesMap.CLIENT_SERVICE
            });
            InternalStop();
        }

        [Trace]
        public override void OnShutdown()
        {
            // Skipped when the component is already stopped, so a shutdown after OnStop neither
            // queues a second finish notification nor stops the monitors again.
            if (Status != EComponentStatus.Stopped)
            {
                _notificationStore.AddNotification(new Notification
                {
                    Type = (int)NotificationType.ClientServiceFinish,
                    EventCategotyCode = EventCategoriesMap.CLIENT_SERVICE
                });
                InternalStop();
            }
        }

        /// <summary>
        /// Starts the monitors one after another, each with a config freshly built from _config.
        /// </summary>
        private void InternalStart()
        {
            _notificationMonitor.Start(NotificationMonitorConfig);
            _profileMonitor.Start(ProfileMonitorConfig);
            _workstationMonitor.Start(WorkstationMonitorConfig);
            _updateMonitor.Start(UpdateMonitorConfig);
        }

        private void InternalStop()
        {
            // Each monitor's Stop runs on its own thread with the same 15000 argument, so slow
            // stops overlap instead of adding up.
            var ts = new[]
                     {
                         new Thread(() => _notificationMonitor.Stop(15000)),
                         new Thread(() => _profileMonitor.Stop(15000)),
                         new Thread(() => _workstationMonitor.Stop(15000)),
                         new Thread(() => _updateMonitor.Stop(15000))
                     };
            // All threads are started before any is joined; InternalStop returns only after every
            // Stop call has returned.
            foreach (var t in ts)
                t.Start();
            foreach (var t in ts)
                t.Join();
        }

        /// <summary>
        /// Rebuilt on each read; the wait settings are whole seconds, so a configured 30 becomes
        /// 00:00:30, while ScheduleInterval is passed on unchanged.
        /// </summary>
        private ProfileMonitorConfig ProfileMonitorConfig
        {
            [Trace]
            get
            {
                return new ProfileMonitorConfig()
                       {
                           WaitBeforeStartTimeout = new TimeSpan(0, 0, _config.ProfileMonitorWaitBeforeStart),
                           WaitTimeout = new TimeSpan(0, 0, _config.ProfileMonitorWaitTimeout),
                           ScheduleInterval = _config.ProfileMonitorScheduleInterval
                       };
            }
        }

        private NotificationMonitorConfig NotificationMonitorConfig
        {
            [Trace]
            get
            {
                // PartSize is passed on unchanged; the two waits are converted from seconds as for
                // the other monitor configs.
                return new NotificationMonitorConfig()
                       {
                           WaitBeforeStartTimeout = new TimeSpan(0, 0, _config.NotificationMonitorWaitBeforeStart),
                           WaitTimeout = new TimeSpan(0, 0, _config.NotificationMonitorWaitTimeout),
                           PartSize = _config.NotificationMonitorPartSize
                       };
            }
        }

        private WorkstationMonitorConfig WorkstationMonitorConfig
        {
            [Trace]
            get
            {
                return new WorkstationMonitorConfig()
                {
                    WaitBeforeStartTimeout = new TimeSpan(0, 0, _config.WorkstationMonitorWaitBeforeStart),
                    WaitTimeout = new TimeSpan(0, 0, _config.WorkstationMonitorWaitTimeout)
                };
            }
        }

        private UpdateMonitorConfig UpdateMonitorConfig
        {
            [Trace]
            get
            {
                return new UpdateMonitorConfig
                {
                    WaitBeforeStartTimeout = new TimeSpan(0, 0, _config.UpdateMonitorWaitBeforeStart),
                    WaitTimeout = new TimeSpan(0, 0, _config.UpdateMonitorWaitTimeout),
                    CheckUpdatesOnWaitTimeout = _config.UpdateMonitorCheckUpdatesOnWaitTimeout
                };
            }
        }
        
        #endregion

        #region event logging
        
        /// <summary>
        /// Shared handler for the notification, profile and workstation monitors, despite its name.
        /// </summary>
        [Trace]
        private void NotificationMonitorOnNewLogRecord(object sender, LogRecordEventArgs arg)
        {
            AddRecordToEventlog(arg.EntryType, arg.Message);
        }

        /// <summary>
        /// Appends the connected server name and writes the entry with event id 2000. For message
        /// "X" and server "srv" the text becomes "X", two newlines, then the localized label, ":
        /// srv". Any exception is logged and swallowed, so a failing event log never reaches the
        /// monitor that raised the record.
        /// </summary>
        public void AddRecordToEventlog(EventLogEntryType type, string message)
        {
            try
            {
                // Name stored by SetConnectedServerName; if the instance is not a
                // MachineNameContext the cast throws and is caught below.
                string serverMachineName = ((MachineNameContext) ClientMachineNameContext.GetInstance()).RemoteMachineName;
                // Null or empty falls back to a localized placeholder.
                if (string.IsNullOrEmpty(serverMachineName)) serverMachineName = Messages.Dispatcher_ServerNameUnknown;
                message += string.Format("\n\n{0}: {1}", Messages.Dispatcher_ServerName, serverMachineName);
                Logger.Debug("Lets add record to eventlog");
                _eventLog.WriteEntry(message, type, 2000, EVENTLOG_CATEGORY_ID);
                Logger.Debug("Record added");
            }
            catch (Exception exception)
            {
                Logger.ErrorFormat("Write  to eventlog failed with exception '{0}'", exception.Message);
            }
        }

        #endregion

        #region IDispatcher Members

        [Trace]
        public Profile[] GetWorkstationProfiles()
        {
            return _profileStore.GetProfiles();
        }

        [Trace]
        public void SetUserSession(string externalId)
        {
            // Null or empty clears the session; otherwise the user is looked up through the proxy,
            // and if that call throws, the previous session stays in place.
            if (!String.IsNullOrEmpty(externalId))
            {
                var user = _transportManager.Proxy.GetUserByExternalId(externalId);
                _workstationMonitor.UserSession = user;
            }
            else
                _workstationMonitor.UserSession = null;
        }

        [Trace]
        public void StartWorkstationSync()
        {
            _workstationMonitor.BeginSync();
        }

        /// <summary>
        /// This and the following update methods forward to the update monitor without adding
        /// logic.
        /// </summary>
        [Trace]
        public UpdateInfo GetUpdateInfo()
        {
            return _updateMonitor.GetUpdateInfo();
        }

        [Trace]
        public void PrepareUpdate()
        {
            _updateMonitor.PrepareUpdate();
        }

        [Trace]
        public void PerformUpdate(string userName)
        {
            _updateMonitor.PerformUpdate(userName);
        }

        [Trace]
        public void CancelUpdate(string userName)
        {
            _updateMonitor.CancelUpdate(userName);
        }
        
        [Trace]
        public void CheckUpdates()
        {
            _updateMonitor.CheckUpdates();
        }

        [Trace]
        public void ResetManualUpdateCheck()
        {
            _updateMonitor.ResetManualUpdateCheck();
        }

        [Trace]
        public int? GetWorkstationAccountId()
        {
            return _transportManager.Proxy.GetWorkstationAccountId();
        }

        /// <summary>
        /// Read back by AddRecordToEventlog for the server name line.
        /// </summary>
        [Trace]
        public void SetConnectedServerName(string serverName)
        {
            ((MachineNameContext) ClientMachineNameContext.GetInstance()).RemoteMachineName = serverName;
        }

        /// <summary>
        /// Blocks until an answer arrives or the timeout passes, and returns whatever result is
        /// held then, null if nobody answered.
        /// </summary>
        [Trace]
        public WorkstationCommandResult ExecuteWorkstationCommand(WorkstationCommand command, TimeSpan timeout)
        {
            lock (_lockServerSide)
            {
                lock (_lockClientSide)
                {
                    // Command, new id and cleared result are published together under the client
                    // lock, so a poller never pairs the new command with an old id or result.
                    _command = command;
                    _correlationId = Guid.NewGuid();
                    _result = null;
                }

                // Enumeration answers from several users are merged, so no single answer completes
                // it and the full timeout is always waited; other commands stop waiting at the
                // first poll that sees a result.
                if (command is EnumCertificateObjectsCommand) Thread.Sleep(timeout);
                else RetryUntilSuccessOrTimeout(() => _result != null, timeout);

                // Clears the pending command even on timeout, so later answers carrying the old id
                // are dropped.
                lock (_lockClientSide)
                {
                    _command = null;
                    _correlationId = Guid.Empty;

                    return _result;
                }
            }
        }

        /// <summary>
        /// Returns the pending command and its id, or null and Guid.Empty when this user is
        /// filtered out; with nothing pending it returns null and the current id.
        /// </summary>
        public WorkstationCommand GetWorkstationCommand(string userName, out Guid correlationId)
        {
            WorkstationCommand command;
            lock (_lockClientSide)
            {
                correlationId = _correlationId;

                // An enumeration is withheld from a user whose name already appears in the merged
                // result, so each user answers it once.
                if (_command is EnumCertificateObjectsCommand && _result != null &&
                    _result is EnumCertificateObjectsCommandResult &&
                    ((EnumCertificateObjectsCommandResult) _result).UserNames != null &&
                    ((EnumCertificateObjectsCommandResult) _result).UserNames.Contains(userName))
                {
                    correlationId = Guid.Empty;
                    command = null;
                }
                else
                {
                    // Read and delete commands target one user; another user, compared
                    // case-insensitively, gets nothing, while a null userName still receives the
                    // command.
                    var command1 = _command as ReadCertificateObjectsCommand;
                    if (command1 != null && userName != null &&
                        !string.Equals(userName, command1.UserName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        correlationId = Guid.Empty;
                        command = null;
                    }
                    else
                    {
                        var command2 = _command as DeleteCertificateObjectsCommand;
                        if (command2 != null && userName != null &&
                            !string.Equals(userName, command2.UserName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            correlationId = Guid.Empty;
                            command = null;
                        }
                        else
                        {
                            command = _command;
                        }
                    }
                }
            }
            return command;
        }

        public void SendWorkstationCommandResult(WorkstationCommandResult result, Guid correlationId)
        {
            lock (_lockClientSide)
            {
                // Accepts only an answer whose id matches the pending command.
                if (_command != null && _correlationId != Guid.Empty && _correlationId == correlationId)
                {
                    // Enumeration answers are merged and keep the command pending so more users
                    // can answer; any other answer completes the command and clears it, so later
                    // polls return null.
                    if (result is EnumCertificateObjectsCommandResult)
                        _result = MergeEnumCertificateObjectsCommandResult(
                            (EnumCertificateObjectsCommandResult) _result, (EnumCertificateObjectsCommandResult) result);
                    else
                    {
                        _result = result;
                        _command = null;
                        _correlationId = Guid.Empty;
                    }
                }
                // A result with a stale or unknown correlation id is dropped and leaves the
                // pending command in place.
            }
        }

        /// <summary>
        /// Appends the source lists onto the destination, changing it in place. Errors ["a"] merged
        /// with ["b"] gives ["a","b"]. A null source returns the destination, a null destination
        /// returns the source object itself, and user names are appended only when the source has
        /// some.
        /// </summary>
        private static EnumCertificateObjectsCommandResult MergeEnumCertificateObjectsCommandResult(
            EnumCertificateObjectsCommandResult destination, EnumCertificateObjectsCommandResult source)
        {
            if (source != null)
            {
                if (destination == null) destination = source;
                else
                {
                    if (source.InstalledCertificateObjects != null)
                    {
                        var list = destination.InstalledCertificateObjects != null
                                       ? destination.InstalledCertificateObjects.ToList()
                                       : new System.Collections.Generic.List<InstalledCertificateObject>();
                        list.AddRange(source.InstalledCertificateObjects);
                        destination.InstalledCertificateObjects = list;
                    }

                    if (source.Errors != null)
                    {
                        var list = destination.Errors != null ? destination.Errors.ToList() : new System.Collections.Generic.List<string>();
                        list.AddRange(source.Errors);
                        destination.Errors = list;
                    }

                    if (source.UserNames != null && source.UserNames.Any())
                    {
                        var list = destination.UserNames != null ? destination.UserNames.ToList() : new System.Collections.Generic.List<string>();
                        list.AddRange(source.UserNames);
                        destination.UserNames = list;
                    }
                }
            }
            return destination;
        }

        /// <summary>
        /// Sleeps one second before each check, so the task is first called after one second. A
        /// 3500 ms timeout allows checks at 1000, 2000, 3000 and 4000, about four seconds in all. A
        /// zero timeout returns false without calling the task.
        /// </summary>
        private static bool RetryUntilSuccessOrTimeout(Func<bool> task, TimeSpan timeSpan)
        {
            var wasDone = false;
            for (int i = 0;
                 !wasDone && i < timeSpan.TotalMilliseconds;
                 i += 1000, wasDone = task())
            {
                Thread.Sleep(1000);
            }
            return wasDone;
        }
        
        #endregion



    }
}
