/*
 * Decides when the workstation client should look for a newer version, downloads and
 * checksum-verifies the matching installer package, and keeps the outcome so callers can launch or
 * cancel the update. Each pass through Do first reports any update result file found in the
 * temporary folder. It then either runs a manual check requested through CheckUpdates or follows
 * the schedule of the workstation's single profile, and finally blocks on the manual-update event
 * for the configured wait timeout. The latest UpdateInfo is shared between that loop and the
 * public methods under one static lock. Callers read it with GetUpdateInfo; when an update is
 * required they call PrepareUpdate and then PerformUpdate to start the external updater, or
 * CancelUpdate to report a refusal.
 */
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.Interfaces;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using MelmeLin.Transport;
using MelmeLin.Client.Dispatcher.Localization;
using MelmeLin.Common;

namespace MelmeLin.Client.Components
{
    internal class UpdateMonitor : BaseMonitor
    {
        #region Constructors

        public UpdateMonitor(IProfileStore profileStore, INotificationStore notificationStore, ITransportManager transportManager)
        {
            SYRERIX.Common.Helpers.CheckNull(profileStore, "ProfileStore");
            SYRERIX.Common.Helpers.CheckNull(notificationStore, "NotificationStore");
            SYRERIX.Common.Helpers.CheckNull(transportManager, "TransportManager");

            _profileStore = profileStore;
            _notificationStore = notificationStore;
            _transportManager = transportManager;
        }

        #endregion Constructors

        #region Members

        /// <summary>
        /// Type codes written into the notifications this class adds; NotificationEventTypeWarning
        /// is set as EventType only on cancellation and download-error notifications.
        /// </summary>
        private const int NotificationTypeClientUpdateSucceeded = 17;
        private const int NotificationTypeClientUpdateFailed = 18;
        private const int NotificationTypeClientUpdateBegin = 19;
        private const int NotificationTypeClientUpdateCancelled = 20;
        private const int NotificationTypeUpdatePackageDownloadError = 21;
        private const int NotificationEventTypeWarning = 2;

        private readonly IProfileStore _profileStore;
        private readonly INotificationStore _notificationStore;
        private readonly ITransportManager _transportManager;

        #endregion Members

        #region Properties

        /// <summary>
        /// Zero here because Do does its own waiting: its finally block blocks on the manual-update
        /// event for _waitTimeout.
        /// </summary>
        protected override TimeSpan WaitTimeout
        {
            get { return TimeSpan.Zero; }
        }

        #endregion Properties

        #region Configuration

        /// <summary>
        /// Any object that is not an UpdateMonitorConfig, including null, is ignored. The fields
        /// then keep their defaults: zero timeouts and scheduled mode. A zero _waitTimeout makes
        /// the WaitOne in Do return at once.
        /// </summary>
        protected override void HandleConfigBeforeStart(Object o)
        {
            var c = o as UpdateMonitorConfig;

            if (c == null)
                return;

            _waitTimeout = c.WaitTimeout;
            _waitBeforeStartTimeout = c.WaitBeforeStartTimeout;
            _checkUpdatesOnWaitTimeout = c.CheckUpdatesOnWaitTimeout;
        }

        #endregion Configuration

        #region Body

        protected override void Do()
        {
            try
            {
                Logger.Debug("Starting update loop...");

                // Runs before any new check, so a result left by an earlier updater run is
                // reported even when this pass returns early.
                PublishUpdateResult();

                // Set by the WaitOne at the end of the previous pass. It is cleared before the
                // work so a failure cannot repeat the manual check forever.
                if (_manualUpdateRequested)
                {
                    _manualUpdateRequested = false;
                    try
                    {
                        Logger.Info("Manual update check: starting worksation profiles update");

                        // Profiles are fetched from the server first, so a manual check uses the
                        // current policy rather than the stored copy.
                        Profile[] profiles = _transportManager.Proxy.GetWorkstationProfiles();
                        _profileStore.UpdateProfiles(profiles);

                        Logger.Info("Manual update check: finished worksation profiles update");

                        var updateProfile = GetUpdateProfile();
                        UpdateProfileData updateProfileData = updateProfile != null ? new UpdateProfileData(updateProfile) : null;
                        InternalCheckUpdates(updateProfileData, true);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Manual update check failed", e);
                        lock (__lastUpdateInfoLock)
                        {
                            // A failed manual check still leaves an UpdateInfo marked as manual,
                            // so the caller can show the error message.
                            _lastUpdateInfo = new UpdateInfo {Exception = e.Message, UpdateRequired = false, IsManualCheck = true};
                        }
                    }

                    // The manual path skips all schedule handling and leaves
                    // _nextScheduledDateTime untouched, so a pending scheduled check still fires
                    // on a later pass.
                    return;
                }

                var profile = GetUpdateProfile();
                var profileData = (profile != null) ? new UpdateProfileData(profile) : null;

                var hasProfileChanged = false;

                if (_nextScheduledDateTime.HasValue)
                {
                    Logger.DebugFormat("Scheduled Time: {0}, Current Time: {1}", _nextScheduledDateTime, DateTime.Now);

                    if (_lastUpdateProfile != null)
                    {
                        Logger.DebugFormat("Rechecking update profile...");

                        if (profileData != null)
                        {
                            // A changed schedule drops the pending time and sets
                            // hasProfileChanged. A new time is computed further down in this same
                            // pass, and the skipped-start shortcut is suppressed for it.
                            if (!profileData.HasMatchingSchedule(_lastUpdateProfile))
                            {
                                Logger.DebugFormat("Update profile schedule was changed! Resetting scheduled time.");

                                _nextScheduledDateTime = null;
                                _lastUpdateProfile = null;
                                hasProfileChanged = true;
                            }
                        }
                        else
                        {
                            // The profile disappeared. With profileData null, the unscheduled
                            // branch below then calls ResetUpdate.
                            Logger.DebugFormat("Update profile not found! Resetting scheduled time.");

                            _nextScheduledDateTime = null;
                            _lastUpdateProfile = null;
                        }
                    }

                    if (_nextScheduledDateTime.HasValue)
                    {
                        // Both sides are local times. For example, a slot at 09:12 is still
                        // pending at 09:10, so the method returns, and it runs on the first pass
                        // at or after 09:12.
                        if (_nextScheduledDateTime.Value <= DateTime.Now)
                        {
                            Logger.Debug("Checking for updates.");

                            InternalCheckUpdates(profileData);

                            _nextScheduledDateTime = null;
                            _lastUpdateProfile = null;
                            // Setting hasProfileChanged keeps the skipped-start check below from
                            // firing right after a check that just ran.
                            hasProfileChanged = true;
                        }
                        else
                        {
                            // The slot is not due yet. Nothing else is done until a later pass
                            // reaches it.
                            return;
                        }
                    }
                }

                if (!_nextScheduledDateTime.HasValue)
                {
                    if (profileData != null)
                    {
                        Logger.DebugFormat("EnableClientUpdate = {0}", profileData.Enabled);

                        if (!profileData.Enabled)
                        {
                            Logger.DebugFormat("Automatic client update is disabled");

                            // Clears the stored UpdateInfo, so GetUpdateInfo returns null while
                            // updates are disabled.
                            ResetUpdate();
                            return;
                        }

                        if (!_checkUpdatesOnWaitTimeout)
                        {
                            // This is true when the first slot computed from the schedule's
                            // StartDate already lies in the past. It catches a start date that
                            // passed while no time was scheduled.
                            if (!hasProfileChanged && IsScheduledDateTimeSkipped(profileData))
                            {
                                if(profileData.RandomDelayInterval != 0)
                                {
                                    // Next(1, n) yields 1 to n-1 minutes; with n = 30 the delay is
                                    // 1..29, and with n = 1 it is 1. After the return, the next
                                    // passes treat this time as an ordinary scheduled slot.
                                    var randomDelay = randomGenerator.Next(1, profileData.RandomDelayInterval);
                                    Logger.DebugFormat("Scheduled update time was skipped. Checking updates after {0} minute(s)...", randomDelay);
                                    _nextScheduledDateTime = DateTime.Now.AddMinutes(randomDelay);
                                    return;
                                }
                                else
                                {
                                    Logger.DebugFormat("Scheduled update time was skipped. Checking updates...");
                                    // Checks immediately, then falls through to schedule the next
                                    // regular slot.
                                    InternalCheckUpdates(profileData);
                                }
                            }

                            // A future StartDate is used as the search start; otherwise the search
                            // starts now. Either value is in UTC, as GetNextScheduledDateTime
                            // expects.
                            var scheduleStartTime = (profileData.Schedule.StartDate.HasValue &&
                                                              profileData.Schedule.StartDate.Value > DateTime.Now)
                                ? profileData.Schedule.StartDate.Value.ToUniversalTime()
                                : DateTime.UtcNow;

                            Logger.DebugFormat("Scheduling next update check according to profile schedule: {0}",
                                profileData.Schedule);
                            _nextScheduledDateTime = GetNextScheduledDateTime(profileData, scheduleStartTime);

                            // Null means no weekday is enabled in the schedule.
                            if (!_nextScheduledDateTime.HasValue)
                            {
                                Logger.DebugFormat("Update checking is not scheduled");

                                ResetUpdate();
                                return;
                            }

                            Logger.DebugFormat("Next update checking scheduled at {0}", _nextScheduledDateTime);
                        }
                        else
                        {
                            Logger.DebugFormat("Checking updates on WaitTimeout");

                            // In this mode every pass checks, so checks come once per _waitTimeout
                            // or sooner when a manual request arrives.
                            InternalCheckUpdates(profileData);
                        }

                        // Kept so the next pass can detect a schedule change with
                        // HasMatchingSchedule.
                        _lastUpdateProfile = profileData;
                    }
                    else
                    {
                        Logger.Debug("EMS_WORKSTATION_SYNC_POLICY profile was not found.");

                        ResetUpdate();
                        _lastUpdateProfile = null;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error on workstation update", e);
            }
            finally
            {
                // Runs even after an error. WaitOne returns true only if CheckUpdates signalled
                // within the timeout. The AutoResetEvent resets itself, so several requests made
                // during one pass lead to a single manual check.
                _manualUpdateRequested = _manualUpdateEvent.WaitOne(_waitTimeout);
            }
        }

        [Trace]
        public void CheckUpdates()
        {
            // Only signals the monitor thread and returns; the check itself runs in Do.
            _manualUpdateEvent.Set();
        }

        /// <summary>
        /// Returns a profile only when exactly one exists. Zero profiles, several profiles or a
        /// store error all give null, which the callers treat as "no update profile".
        /// </summary>
        private Profile GetUpdateProfile()
        {
            try
            {
                var profiles = _profileStore.GetProfiles();

                if (profiles.Count() == 0)
                {
                    Logger.Warn("Workstation has no profiles");
                    return null;
                }

                if (profiles.Count() > 1)
                {
                    Logger.Warn("Workstation has several profiles");
                    return null;
                }

                return profiles[0];
            }
            catch (Exception e)
            {
                Logger.Error("Error onGetUpdateProfile", e);
                return null;
            }
        }

        /// <summary>
        /// Searches from the start date for the first enabled weekday whose install time is not
        /// earlier than the start, then adds a random delay. startDateTime must be in UTC. The
        /// result is local time, or null if no weekday is enabled.
        /// </summary>
        private DateTime? GetNextScheduledDateTime(UpdateProfileData updateProfile, DateTime startDateTime)
        {
            var installHour = updateProfile.Schedule.InstallHour;
            var installMinute = updateProfile.Schedule.InstallMinute;
            var randomDelayInterval = updateProfile.RandomDelayInterval;

            var localStartDateTime = startDateTime.ToLocalTime();

            // The install hour and minute are added to the UTC calendar date of the start, and the
            // sum is converted to local time.
            startDateTime = startDateTime.Date
                .AddHours(installHour)
                .AddMinutes(installMinute)
                .ToLocalTime();

            // Indexed by DayOfWeek, where Sunday is 0 and Saturday is 6.
            var scheduleWeekDays = new[]
            {
                updateProfile.Schedule.OnSunday,
                updateProfile.Schedule.OnMonday,
                updateProfile.Schedule.OnTuesday,
                updateProfile.Schedule.OnWednesday,
                updateProfile.Schedule.OnThursday,
                updateProfile.Schedule.OnFriday,
                updateProfile.Schedule.OnSaturday
            };

            DateTime? scheduleDateTime = null;
            int daysCount = 7;

            // Eight days, 0 to 7, are tried, so the start's own weekday is found again a week
            // later. Example: start Monday 10:00 with only Monday enabled at 09:00; day 0 is too
            // early, and day 7 gives next Monday 09:00.
            for (int i = 0; i <= daysCount; i++)
            {
                var checkDate = startDateTime.AddDays(i);

                if (scheduleWeekDays[(int) checkDate.DayOfWeek] && checkDate >= localStartDateTime)
                {
                    scheduleDateTime = checkDate;
                    break;
                }
            }

            if (scheduleDateTime.HasValue)
            {
                // Adds 0 to RandomDelayInterval-1 minutes; an interval of 0 adds nothing.
                var randomDelay = randomGenerator.Next(0, randomDelayInterval);
                scheduleDateTime = scheduleDateTime.Value.Add(TimeSpan.FromMinutes(randomDelay));
            }

            return scheduleDateTime;
        }

        private bool IsScheduledDateTimeSkipped(UpdateProfileData updateProfile)
        {
            if (!updateProfile.Schedule.StartDate.HasValue)
                return false;

            DateTime? scheduleDateTime = GetNextScheduledDateTime(updateProfile, updateProfile.Schedule.StartDate.Value.ToUniversalTime());

            Logger.DebugFormat("Checking whether update was skipped: 1st update time = {0}, current time = {1}",
                scheduleDateTime, DateTime.Now);

            // A null schedule compares as false, so "no enabled weekday" counts as not skipped.
            return scheduleDateTime < DateTime.Now;
        }

        #endregion Body

        #region Updating

        /// <summary>
        /// _waitTimeout is the wait used by WaitOne in Do. _waitBeforeStartTimeout is exposed
        /// through WaitBeforeStartTimeout. Both are set only by HandleConfigBeforeStart.
        /// </summary>
        private TimeSpan _waitTimeout;
        private TimeSpan _waitBeforeStartTimeout;
        private readonly AutoResetEvent _manualUpdateEvent = new AutoResetEvent(false);
        private bool _checkUpdatesOnWaitTimeout = false;
        /// <summary>
        /// Static, so a single lock is shared by every UpdateMonitor instance.
        /// </summary>
        private static readonly Object __lastUpdateInfoLock = new Object();
        private UpdateInfo _lastUpdateInfo;
        /// <summary>
        /// Local time of the next scheduled check; null means none is scheduled.
        /// </summary>
        private DateTime? _nextScheduledDateTime;
        private bool _manualUpdateRequested;
        /// <summary>
        /// Version of the package last reported as required. DownloadPackage compares it to skip a
        /// repeat download.
        /// </summary>
        private Version _lastDownloadedVersion;
        private UpdateProfileData _lastUpdateProfile;

        private static readonly Random randomGenerator = new Random();

        protected override TimeSpan WaitBeforeStartTimeout
        {
            get { return _waitBeforeStartTimeout; }
        }

        /// <summary>
        /// A missing or disabled profile records "no update" and forgets the remembered profile.
        /// Otherwise the real check runs, and its result replaces the shared UpdateInfo.
        /// </summary>
        private void InternalCheckUpdates(UpdateProfileData updateProfileData, bool isManualCheck = false)
        {
            if (updateProfileData == null)
            {
                Logger.Debug("EMS_WORKSTATION_SYNC_POLICY profile was not found.");

                lock (__lastUpdateInfoLock)
                {
                    _lastUpdateInfo = new UpdateInfo { UpdateRequired = false, IsManualCheck = isManualCheck };
                    _lastUpdateProfile = null;
                }
            }
            else if (!updateProfileData.Enabled)
            {
                Logger.Debug("Automatic client update is disabled");

                lock (__lastUpdateInfoLock)
                {
                    _lastUpdateInfo = new UpdateInfo { UpdateRequired = false, IsManualCheck = isManualCheck };
                    _lastUpdateProfile = null;
                }
            }
            else
            {
                // Runs outside the lock. A download exception propagates to the caller's catch,
                // and the previous _lastUpdateInfo stays in place.
                var updateInfo = CheckUpdates(updateProfileData);

                lock (__lastUpdateInfoLock)
                {
                    _lastUpdateInfo = updateInfo;
                    _lastUpdateInfo.IsManualCheck = isManualCheck;
                    _lastUpdateProfile = updateProfileData;
                    // The version is remembered only when a package was actually obtained, so
                    // DownloadPackage can reuse the file on the next check.
                    _lastDownloadedVersion = _lastUpdateInfo.UpdateRequired ? updateProfileData.BinaryVersion : null;
                }
            }
        }

        /// <summary>
        /// Only a BinaryVersion strictly newer than the running assembly triggers a download; an
        /// equal or older version reports no update.
        /// </summary>
        private UpdateInfo CheckUpdates(UpdateProfileData profileData)
        {
            var clientAssemblyVersion = ClientVersionContext.GetInstance().ClientAssemblyVersion;
            var currentTransportVersion = ClientVersionContext.GetInstance().ClientTransportVersion;
            var previousSupportedTransportVersions = ClientVersionContext.GetInstance().PreviousSupportedTransportVersions;

            var updateInfo = new UpdateInfo();
            updateInfo.UpdateRequired = false;
            updateInfo.Version = profileData.BinaryVersion.ToString();

            if (profileData.BinaryVersion > clientAssemblyVersion)
            {
                Logger.DebugFormat("The current version {0} requires updating to {1}.", 
                    clientAssemblyVersion, profileData.BinaryVersion);

                updateInfo.NotificationInterval = profileData.ScheduleCheckInterval;

                // Download package
                var package = DownloadPackage(profileData);
                // Required only when a package path came back. DownloadPackage returns null when
                // no location names a package for this architecture.
                updateInfo.UpdateRequired = !string.IsNullOrEmpty(package);
                updateInfo.Package = package;
            }
            else
            {
                Logger.DebugFormat("The current version {0} does not require updating.", clientAssemblyVersion);
            }

            Logger.DebugFormat("UpdateRequired: {0}", updateInfo.UpdateRequired);

            return updateInfo;
        }

        private void ResetUpdate()
        {
            lock (__lastUpdateInfoLock)
            {
                _lastDownloadedVersion = null;
                _lastUpdateInfo = null;
            }
        }

        /// <summary>
        /// Returns the local path of the first package whose checksum matches, or a reusable
        /// earlier download. Locations are tried in order. A failure at one location is recorded
        /// and the next is tried. Only when none succeeds and at least one failed does it notify
        /// and throw.
        /// </summary>
        private String DownloadPackage(UpdateProfileData profileData)
        {
            // Temp path
            String tempPath = UpdateInfo.TempPath;
            List<string> errors = new List<string>();

            if (!Directory.Exists(UpdateInfo.TempPath))
            {
                Logger.DebugFormat("Creating temporary directory {0}.", UpdateInfo.TempPath);
                Directory.CreateDirectory(UpdateInfo.TempPath);
            }

            // Check if latest version of package has been already downloaded
            if (_lastDownloadedVersion != null && _lastUpdateInfo != null &&
                profileData.BinaryVersion == _lastDownloadedVersion && File.Exists(_lastUpdateInfo.Package))
            {
                Logger.DebugFormat("Package {0} has been already downloaded.", _lastUpdateInfo.Package);
                return _lastUpdateInfo.Package;
            }

            Logger.DebugFormat("Mode: {0}", Environment.Is64BitOperatingSystem ? "x64" : "x86");

            // Try to download package from each location
            foreach (var packageLocation in profileData.PackageLocations)
            {
                if (!string.IsNullOrEmpty(packageLocation.Path))
                {
                    // The package file and its checksum are chosen by the operating system's
                    // bitness, not the process's.
                    string sourcePackageName = Environment.Is64BitOperatingSystem ? packageLocation.Package_X64 : packageLocation.Package_X86;
                    string checkSum = Environment.Is64BitOperatingSystem ? packageLocation.CheckSum_X64 : packageLocation.CheckSum_X86;

                    if (!string.IsNullOrEmpty(sourcePackageName))
                    {
                        string sourcePath = null;

                        try
                        {
                            // Source path
                            sourcePath = Path.Combine(packageLocation.Path, sourcePackageName);
                            // Destination path
                            string destinationPath = GetDestinationPath(tempPath, sourcePackageName);

                            Logger.DebugFormat("Downloading {0} -> {1}", sourcePath, destinationPath);

                            // Download file
                            DownloadFile(sourcePath, destinationPath);

                            Logger.Debug("Downloading finished.");

                            // Perform check sum
                            var calculatedCheckSum = MelmeLin.Common.Helpers.CalculateCheckSum(destinationPath);
                            // The comparison is an exact, case-sensitive string match; a missing
                            // server checksum never matches.
                            if (calculatedCheckSum != checkSum)
                            {
                                Logger.WarnFormat("File has invalid check sum: CalculatedCheckSum={0}, ServerChechSum={1}.",
                                    calculatedCheckSum, checkSum);

                                errors.Add(GetFileError(sourcePath, Messages.UpdateMonitor_InvalidCheckSum));
                                // The bad file is removed so it cannot be reused by the "already
                                // downloaded" check.
                                File.Delete(destinationPath);

                                continue;
                            }

                            Logger.Debug("Check sum is valid.");

                            Logger.DebugFormat("Use package {0}.", destinationPath);

                            // The first valid package wins, and errors from earlier locations are
                            // dropped.
                            return destinationPath;
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Downloading failed.", e);
                            // sourcePath is still null here if Path.Combine itself threw.
                            errors.Add(GetFileError(sourcePath, e.Message));
                            // Package was not downloaded or has invalid check sum
                            // Try to download it from other location
                            continue;
                        }
                    }
                }
            }
            // Check if there were any downloading errors
            if (errors.Any())
            {
                // Example: two failing locations give "srcA: msgA. srcB: msgB" in the notification
                // and the exception.
                string error = String.Join(". ", errors);

                _notificationStore.AddNotification(new Notification
                {
                    Type = NotificationTypeUpdatePackageDownloadError,
                    Arg1 = Environment.MachineName,
                    EventCategotyCode = EventCategoriesMap.CLIENT_SERVICE,
                    EventType = NotificationEventTypeWarning,
                    ExceptionDetails = error
                });

                // The exception reaches InternalCheckUpdates' caller, which logs it; in the manual
                // path it is also stored as the UpdateInfo exception.
                throw new UpdateException(string.Format(Messages.UpdateMonitor_PackageDownloadError, error),
                    "UPDATE_PACKAGE_DOWNLOAD_ERROR");
            }

            return null;
        }

        private static string GetFileError(string source, string error)
        {
            return string.Format("{0}: {1}", source, error);
        }

        /// <summary>
        /// Rejects package names that would resolve outside the temporary folder. Example: a name
        /// of "..\x.msi" resolves to the parent folder, so the prefix test fails and an
        /// ArgumentException is thrown.
        /// </summary>
        private static string GetDestinationPath(string basePath, string fileName)
        {
            // The separator is normalised to exactly one trailing character, so a sibling such as
            // "Temp2" cannot pass as a prefix of "Temp".
            string baseFullPath = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string destinationPath = Path.Combine(basePath, fileName);
            string destinationFullPath = Path.GetFullPath(destinationPath);

            if (!destinationFullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(string.Format("Invalid package name: {0}.", fileName));

            return destinationPath;
        }

        /// <summary>
        /// The source must form an absolute URI. A local or UNC path becomes the file scheme and is
        /// copied; http, https and ftp sources are downloaded; any other scheme throws.
        /// </summary>
        private static void DownloadFile(string source, string destination)
        {
            if (File.Exists(destination))
            {
                File.Delete(destination);
            }

            var sourceUri = new Uri(source);

            if (sourceUri.Scheme == Uri.UriSchemeHttp ||
                sourceUri.Scheme == Uri.UriSchemeHttps ||
                sourceUri.Scheme == Uri.UriSchemeFtp)
            {
                using (WebClient webClient = new WebClient())
                {
                    webClient.DownloadFile(source, destination);
                }
            }
            else if (sourceUri.Scheme == Uri.UriSchemeFile)
            {
                File.Copy(source, destination, true);
            }
            else
            {
                throw new ArgumentException(string.Format("Unsupported protocol: {0}.", sourceUri.Scheme));
            }
        }

        /// <summary>
        /// Refreshes NotificationInterval from the current profile on each read and returns the
        /// stored instance itself, or null.
        /// </summary>
        [Trace]
        public UpdateInfo GetUpdateInfo()
        {
            lock (__lastUpdateInfoLock)
            {
                var updateProfile = GetUpdateProfile();
                var updateProfileData = (updateProfile != null) ? new UpdateProfileData(updateProfile) : null;

                if (updateProfileData != null && _lastUpdateInfo != null)
                {
                    _lastUpdateInfo.NotificationInterval = updateProfileData.ScheduleCheckInterval;
                }

               return _lastUpdateInfo;
            }
        }

        /// <summary>
        /// Call before PerformUpdate, which launches the updater from UpdateInfo.TempPath but does
        /// not place it there.
        /// </summary>
        public void PrepareUpdate()
        {
            UpdateInfo.CopyUpdater();
        }

        /// <summary>
        /// Does nothing unless the stored info says an update is required. The package must be a
        /// file URI with a file name. Errors are logged and rethrown to the caller.
        /// </summary>
        public void PerformUpdate(string userName)
        {
            lock (__lastUpdateInfoLock)
            {
                try
                {
                    var updateInfo = _lastUpdateInfo;
                    if (updateInfo != null && updateInfo.UpdateRequired)
                    {
                        Logger.DebugFormat("Update is required to version {0}.", updateInfo.Version);
                        Logger.DebugFormat("Package name: {0}", updateInfo.Package);

                        _notificationStore.AddNotification(new Notification
                        {
                            Type = NotificationTypeClientUpdateBegin,
                            Arg1 = updateInfo.Version,
                            Arg2 = Environment.MachineName,
                            Arg3 = userName,
                            Arg4 = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                            EventCategotyCode = EventCategoriesMap.CLIENT_SERVICE
                        });

                        Uri uri = new Uri(updateInfo.Package);
                        if (!uri.IsFile)
                            throw new ArgumentException("Invalid MSI path.");

                        string msiName = Path.GetFileName(uri.LocalPath);
                        if (string.IsNullOrEmpty(msiName))
                            throw new ArgumentException("Invalid MSI name.");

                        // Arguments: package path, version, UI culture name and user. The path and
                        // user are quoted because they may contain spaces or quotes.
                        // The updater copied to TempPath (PrepareUpdate), by its full path: only Windows'
                        // shell looks for a relative file name in the working directory.
                        ProcessStartInfo processStartInfo = new ProcessStartInfo(Path.Combine(UpdateInfo.TempPath, "MelmeLin.ClientSTS.Updater.exe"),
                            string.Format("-update {0} {1} {2} {3}", QuoteArgument(updateInfo.Package), updateInfo.Version, Thread.CurrentThread.CurrentCulture.Name, QuoteArgument(userName)))
                        {
                            WorkingDirectory = UpdateInfo.TempPath
                        };
                        // Starts the updater without waiting for it; the lock is released as soon
                        // as the process is launched.
                        Process.Start(processStartInfo);
                    }
                    else
                    {
                        Logger.Debug("There are no updates.");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Error while performing update.", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Quotes a value by the usual Windows command-line rules. Backslashes are doubled only
        /// before a quote or the closing quote. Example: a\"b becomes "a\\\"b", C:\dir\ becomes
        /// "C:\dir\\", and an empty value becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "\"\"";

            var builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }

                // Pending backslashes followed by a quote become 2n+1 so the quote stays literal;
                // other backslashes are kept as they are.
                builder.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                builder.Append(ch);
            }
            // Trailing backslashes are doubled so the closing quote is not escaped.
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }

        /// <summary>
        /// Only reports the cancellation. The stored UpdateInfo is kept, so a later PerformUpdate
        /// can still run.
        /// </summary>
        public void CancelUpdate(string userName)
        {
            lock (__lastUpdateInfoLock)
            {
                var updateInfo = _lastUpdateInfo;

                if (updateInfo != null)
                {
                    _notificationStore.AddNotification(new Notification
                    {
                        Type = NotificationTypeClientUpdateCancelled,
                        Arg1 = updateInfo.Version,
                        Arg2 = Environment.MachineName,
                        Arg3 = userName,
                        Arg4 = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                        EventCategotyCode = EventCategoriesMap.CLIENT_SERVICE,
                        EventType = NotificationEventTypeWarning
                    });

                    Logger.Debug("Cancel update event has been published.");
                }
            }
        }

        /// <summary>
        /// Turns an UpdateResult.xml file in the temporary folder into a success or failure
        /// notification. The result is a failure when it carries an exception text.
        /// </summary>
        private void PublishUpdateResult()
        {
            try
            {
                string resultPath = System.IO.Path.Combine(UpdateInfo.TempPath, "UpdateResult.xml");

                if (!File.Exists(resultPath))
                    return;

                Logger.DebugFormat("There is a new update result: {0}", resultPath);

                var updateResult = MelmeLin.Common.XmlSerializationHelpers.Deserialize<UpdateResult>(
                    File.ReadAllText(resultPath));

                _notificationStore.AddNotification(new Notification
                {
                    Type = string.IsNullOrEmpty(updateResult.Exception) ? 
                        NotificationTypeClientUpdateSucceeded : 
                        NotificationTypeClientUpdateFailed,
                    Arg1 = updateResult.Version,
                    Arg2 = Environment.MachineName,
                    Arg3 = updateResult.UserName,
                    Arg4 = updateResult.OldVersion,
                    EventCategotyCode = EventCategoriesMap.CLIENT_SERVICE,
                    ExceptionDetails = updateResult.Exception
                });

                // Deleted only after the notification was added, so a failed read or notification
                // leaves the file for a retry on the next pass.
                File.Delete(resultPath);

                Logger.Debug("Update result is published.");
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Error while publishing update result.", ex);
            }
        }

        #endregion Updating


        /// <summary>
        /// Clears the manual flag on the stored info; nothing happens when no info is stored.
        /// </summary>
        [Trace]
        public void ResetManualUpdateCheck()
        {
            lock (__lastUpdateInfoLock)
            {
                if (_lastUpdateInfo != null)
                {
                    _lastUpdateInfo.IsManualCheck = false;
                }
            }
        }
    }
}
