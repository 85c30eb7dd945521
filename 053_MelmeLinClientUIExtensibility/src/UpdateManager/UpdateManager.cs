/*
 * Checks for client updates through a ControlClient and reports the outcome through events.
 * CheckUpdates asks the client to start a check and reports only failures. CheckLastUpdateInfo
 * fetches the current update info, and InternalCheckUpdates then decides under a lock which events
 * to raise: update ready, no updates, error or manual check finished. Update-ready notices for
 * automatic checks are throttled by a notification interval counted from the last notice, while
 * manual checks always notify and then reset the client's manual-check flag.
 */
using System;
using System.ServiceModel;
using MelmeLin.Common;
using MelmeLin.Client.ControlRemoteClient;
using MelmeLin.Client.Interfaces;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using System.Runtime.CompilerServices;

namespace MelmeLin.Client.UI.Extensibility.UpdateManager
{
    public class UpdateManagerSettings
    {
        public ControlClient Client { get; set; }
        /// <summary>
        /// Given in seconds; when null, the interval carried by each UpdateInfo is used instead,
        /// read as hours.
        /// </summary>
        public int? NotificationInterval { get; set; }
    }
}


namespace MelmeLin.Client.UI.Extensibility.UpdateManager
{
    using log4net;

    public class UpdateManager : IUpdateManager
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UpdateManager).Name);

        private volatile bool _disableUpdateNotification = false;

        private readonly object _lock = new object();

        private readonly UpdateManagerSettings _settings;

        private UpdateInfo _lastUpdateInfo;

        /// <summary>
        /// Time of the last update-ready notice; null lets the next required update notify at once.
        /// </summary>
        private DateTime? _lastNotificationDateTime;

        public UpdateManager(UpdateManagerSettings settings)
        {
            _settings = settings;
            Logger.DebugFormat("Client: {0}", _settings.Client);
            Logger.DebugFormat("Notification Interval: {0}", _settings.NotificationInterval);
        }

        public event EventHandler<UpdateInfoEventArgs> OnUpdateReady;

        public event EventHandler<ExceptionEventArgs> OnUpdateError;

        public event EventHandler OnNoUpdates;

        public event EventHandler OnManualUpdateCheckFinished;

        public bool DisableUpdateNotification
        {
            get { return _disableUpdateNotification; }
            set { _disableUpdateNotification = value; }
        }

        [Trace]
        public void CancelUpdate(string userName)
        {
            try
            {
                // A failure is only logged, and no error event is raised.
                _settings.Client.CancelUpdate(userName);
            }
            catch (Exception ex)
            {
                Logger.Error("Unable to send client update cancel event", ex);
            }
        }

        [Trace]
        public void CheckLastUpdateInfo()
        {
            // Passing the fetch as a delegate lets it run inside the lock and the shared exception
            // handling.
            InternalCheckUpdates(() =>
            {
                return _settings.Client.GetUpdateInfo();
            });
        }

        [Trace]
        public void CheckUpdates()
        {
            try
            {
                // On success nothing is raised here.
                _settings.Client.CheckUpdates();
            }
            catch (UpdateException ex)
            {
                Logger.Error("Error while checking for updates", ex);
                NotifyUpdateError(ex);
                NotifyManualUpdateCheckFinished();
            }
            catch (Exception ex)
            {
                Logger.Error("Unable to obtain client update info", ex);
                NotifyUpdateError(ex);
                NotifyManualUpdateCheckFinished();
            }
        }

        private void InternalCheckUpdates(Func<UpdateInfo> getUpdate)
        {
            // While disconnected the check returns with no events and no state change.
            if (!_settings.Client.Connected)
            {
                return;
            }

            // The lock keeps concurrent checks from interleaving their reads and writes of the
            // notification time; event handlers also run while it is held.
            lock (_lock)
            {
                UpdateInfo updateInfo = null;
                try
                {
                    updateInfo = getUpdate();
                }
                catch (UpdateException ex)
                {
                    Logger.Error("Error while checking for updates", ex);
                    // Unlike the general case, this branch does not return, so updateInfo stays
                    // null and the null branch below also raises update ready with null and clears
                    // the notification time.
                    NotifyUpdateError(ex);
                }
                catch (Exception ex)
                {
                    Logger.Error("Unable to obtain client update info", ex);
                    NotifyUpdateError(ex);
                    return;
                }

                if (updateInfo != null)
                {
                    Logger.DebugFormat("Update info obtained: {0}", updateInfo);

                    if (updateInfo.UpdateRequired)
                    {
                        // For example a setting of 300 gives 5 minutes; with no setting and an
                        // UpdateInfo interval of 4 it gives 4 hours.
                        var notificationInterval = _settings.NotificationInterval.HasValue ?
                            TimeSpan.FromSeconds(_settings.NotificationInterval.Value) :
                            TimeSpan.FromHours(updateInfo.NotificationInterval);

                        var nextNotification = _lastNotificationDateTime.HasValue ?
                            _lastNotificationDateTime.Value.Add(notificationInterval) :
                            (DateTime?)null;

                        // With the last notice at 10:00 and a 4 hour interval, an automatic check
                        // at 13:00 is skipped and one at 14:01 notifies; a manual check or the
                        // first notice after a reset always notifies.
                        if (updateInfo.IsManualCheck || !nextNotification.HasValue || nextNotification.Value < DateTime.Now)
                        {
                            Logger.Debug("Notify update ready");
                            if (updateInfo.IsManualCheck)
                            {
                                // The manual-check flag is reset and the finished event raised
                                // before the update-ready event.
                                _settings.Client.ResetManualUpdateCheck();
                                NotifyManualUpdateCheckFinished();
                            }

                            NotifyUpdateReady(updateInfo);

                            // The time is updated only when a notice is raised, so skipped checks
                            // do not push the next notice back.
                            _lastNotificationDateTime = DateTime.Now;
                        }
                        else
                        {
                            Logger.DebugFormat("Waiting till '{0}' to show next notification", nextNotification);
                        }
                    }
                    else
                    {
                        Logger.DebugFormat("Cancelling Client Update: UpdateRequired == {0}", updateInfo.UpdateRequired);
                        // A null UpdateInfo in the event signals that no update is pending;
                        // clearing the time lets a later required update notify at once.
                        NotifyUpdateReady(null);
                        _lastNotificationDateTime = null;

                        if (updateInfo.IsManualCheck)
                        {
                            // An error text sent with the info is reported as an update error
                            // instead of a no-updates event.
                            if (!string.IsNullOrEmpty(updateInfo.Exception))
                            {
                                NotifyUpdateError(updateInfo.Exception);
                            }
                            else
                            {
                                NotifyNoUpdates();
                            }

                            _settings.Client.ResetManualUpdateCheck();
                            NotifyManualUpdateCheckFinished();
                        }
                    }
                }
                else
                {
                    Logger.Debug("Cancelling Client Update: updateInfo == null");
                    NotifyUpdateReady(null);
                    _lastNotificationDateTime = null;
                }

                // Stored even when null, replacing the previous result.
                _lastUpdateInfo = updateInfo;
            }
        }

        private void NotifyUpdateReady(UpdateInfo updateInfo)
        {
            OnUpdateReady.RaiseEventSyncAndSafe(this, new UpdateInfoEventArgs(updateInfo));
        }

        private void NotifyUpdateError(Exception exception)
        {
            OnUpdateError.RaiseEventSyncAndSafe(this, new ExceptionEventArgs
            {
                Exception = exception
            });
        }

        private void NotifyUpdateError(string errorMessage)
        {
            OnUpdateError.RaiseEventSyncAndSafe(this, new ExceptionEventArgs
            {
                Exception = new Exception(errorMessage)
            });
        }

        private void NotifyNoUpdates()
        {
            OnNoUpdates.RaiseEventSyncAndSafe(this);
        }

        private void NotifyManualUpdateCheckFinished()
        {
            OnManualUpdateCheckFinished.RaiseEventSyncAndSafe(this);
        }
    }
}
