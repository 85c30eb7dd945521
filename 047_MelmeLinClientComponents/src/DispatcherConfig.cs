/*
 * Reads dispatcher settings for the profile, workstation, update and notification monitors from an
 * IConfigManager, looking each key up in the section given by Name. Every getter queries the
 * manager again on each read and caches nothing. The string it gets back is parsed, and the
 * matching private constant is returned when parsing fails. The WaitBeforeStart getters have no
 * try/catch, so an exception from the lookup or the string cast reaches the caller. The other
 * getters catch any exception and return their constant instead. ProfileMonitorScheduleInterval
 * differs from the rest: it falls back to a second key before using its constant.
 */
using System;
using SYRERIX.Common.Host.Interfaces;

namespace MelmeLin.Client.Components
{
    public class DispatcherConfig : IComponentConfig
    {
        /// <summary>
        /// Source of every value read below. It is queried on each property get.
        /// </summary>
        private readonly IConfigManager _configManager;

        #region Configuration Constants

        /// <summary>
        /// Key names looked up in the Name section. Each one is paired with a private constant
        /// below that serves as its fallback value.
        /// </summary>
        public static string cCfgProfileMonitorWaitBeforeStart = "ProfileMonitorWaitBeforeStart";
        public static string cCfgProfileMonitorWaitTimeout = "ProfileMonitorWaitTimeout";
        public static string cCfgProfileMonitorScheduleInterval = "ProfileMonitorScheduleInterval";
        /// <summary>
        /// Fallbacks returned when a key is absent, unparsable or the lookup throws.
        /// </summary>
        private const int cProfileMonitorWaitTimeout = 600;
        private const int cProfileMonitorWaitTimeoutBeforeStart = 0;
        private const int cProfileMonitorScheduleInterval = 86400;

        /// <summary>
        /// Workstation monitor keys. Unlike the profile monitor, it has no schedule interval key.
        /// </summary>
        public static string cCfgWorkstationMonitorWaitBeforeStart = "WorkstationMonitorWaitBeforeStart";
        public static string cCfgWorkstationMonitorWaitTimeout = "WorkstationMonitorWaitTimeout";
        private const int cWorkstationMonitorWaitTimeout = 86400;
        private const int cWorkstationMonitorWaitTimeoutBeforeStart = 0;

        /// <summary>
        /// Update monitor keys. Only this monitor has a boolean setting.
        /// </summary>
        public static string cCfgUpdateMonitorWaitBeforeStart = "UpdateMonitorWaitBeforeStart";
        public static string cCfgUpdateMonitorWaitTimeout = "UpdateMonitorWaitTimeout";
        public static string cCfgUpdateMonitorCheckUpdatesOnWaitTimeout = "UpdateMonitorCheckUpdatesOnWaitTimeout";
        /// <summary>
        /// Both of the update monitor's waits fall back to 60, so it is the only monitor here with
        /// a nonzero default wait before start.
        /// </summary>
        private const int cUpdateMonitorWaitTimeout = 60;
        private const int cUpdateMonitorWaitTimeoutBeforeStart = 60;
        private const bool cUpdateMonitorCheckUpdatesOnWaitTimeout = false;

        /// <summary>
        /// The part size key holds a count and is parsed the same way as the waits.
        /// </summary>
        public static string cCfgNotificationMonitorWaitBeforeStart = "NotificationMonitorWaitBeforeStart";
        public static string cCfgNotificationMonitorWaitTimeout = "NotificationMonitorWaitTimeout";
        public static string cCfgNotificationMonitorPartSize = "NotificationMonitorPartSize";
        private const int cNotificationMonitorWaitTimeout = 300;
        private const int cNotificationMonitorWaitTimeoutBeforeStart = 0;
        private const int cNotificationMonitorPartSize = 50;

        #endregion

        #region Constructors

        /// <summary>
        /// The argument is not checked for null. A null manager makes the WaitBeforeStart getters
        /// throw, while the other getters catch the exception and return their constants.
        /// </summary>
        public DispatcherConfig(IConfigManager configManager)
        {
            _configManager = configManager;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Passes null as the lookup default, and int.TryParse(null) fails. So a missing key gives
        /// 0, and so does "" or "abc", while "15" gives 15. Negative numbers are accepted as they
        /// are.
        /// </summary>
        public int ProfileMonitorWaitBeforeStart
        {
            get
            {
                var sWaitTimeout = (string)_configManager[Name, cCfgProfileMonitorWaitBeforeStart, null];

                var timeoutWaitInSeconds = 0;
                if (!int.TryParse(sWaitTimeout, out timeoutWaitInSeconds))
                {
                    return cProfileMonitorWaitTimeoutBeforeStart;
                }

                return timeoutWaitInSeconds;
            }
        }

        /// <summary>
        /// The int constant is passed as the lookup default, but the result is cast to string
        /// inside the try. Any exception from the lookup or the cast therefore yields 600. "900"
        /// yields 900.
        /// </summary>
        public int ProfileMonitorWaitTimeout
        {
            get
            {
                try
                {
                    var sWaitTimeout = (string)_configManager[Name, cCfgProfileMonitorWaitTimeout, cProfileMonitorWaitTimeout];

                    var timeoutWaitInSeconds = 0;
                    if (!int.TryParse(sWaitTimeout, out timeoutWaitInSeconds))
                    {
                        return cProfileMonitorWaitTimeout;
                    }

                    return timeoutWaitInSeconds;
                }
                catch (Exception)
                {
                    return cProfileMonitorWaitTimeout;
                }
            }
        }

        /// <summary>
        /// Resolution order: ProfileMonitorScheduleInterval first, then ProfileMonitorWaitTimeout
        /// if the first lookup gives null, then 86400. For example, if only the wait timeout is set
        /// to "1200", the result is 1200. The ?? only skips null, so an empty interval value does
        /// not fall through to the second key and yields 86400.
        /// </summary>
        public int ProfileMonitorScheduleInterval
        {
            get
            {
                try
                {
                    var value = (string)_configManager[Name, cCfgProfileMonitorScheduleInterval, null]
                        ?? (string)_configManager[Name,cCfgProfileMonitorWaitTimeout, null];

                    int scheduleInterval;
                    if (String.IsNullOrEmpty(value) || !int.TryParse(value, out scheduleInterval))
                    {
                        return cProfileMonitorScheduleInterval;
                    }

                    return scheduleInterval;
                }
                catch(Exception)
                {
                    return cProfileMonitorScheduleInterval;
                }
            }
        }

        /// <summary>
        /// Same pattern as ProfileMonitorWaitBeforeStart, with a fallback of 0. Exceptions are not
        /// caught.
        /// </summary>
        public int WorkstationMonitorWaitBeforeStart
        {
            get
            {
                var sWaitTimeout = (string)_configManager[Name, cCfgWorkstationMonitorWaitBeforeStart, null];

                var timeoutWaitInSeconds = 0;
                if (!int.TryParse(sWaitTimeout, out timeoutWaitInSeconds))
                {
                    return cWorkstationMonitorWaitTimeoutBeforeStart;
                }

                return timeoutWaitInSeconds;
            }
        }

        /// <summary>
        /// Same pattern as ProfileMonitorWaitTimeout, with a fallback of 86400 on a parse failure
        /// or an exception.
        /// </summary>
        public int WorkstationMonitorWaitTimeout
        {
            get
            {
                try
                {
                    var sWaitTimeout = (string)_configManager[Name, cCfgWorkstationMonitorWaitTimeout, cWorkstationMonitorWaitTimeout];

                    var timeoutWaitInSeconds = 0;
                    if (!int.TryParse(sWaitTimeout, out timeoutWaitInSeconds))
                    {
                        return cWorkstationMonitorWaitTimeout;
                    }

                    return timeoutWaitInSeconds;
                }
                catch (Exception)
                {
                    return cWorkstationMonitorWaitTimeout;
                }
            }
        }

        /// <summary>
        /// Unlike the other WaitBeforeStart getters, this one falls back to 60 rather than 0.
        /// </summary>
        public int UpdateMonitorWaitBeforeStart
        {
            get
            {
                var sWaitTimeout = (string)_configManager[Name, cCfgUpdateMonitorWaitBeforeStart, null];

                var timeoutWaitInSeconds = 0;
                if (!int.TryParse(sWaitTimeout, out timeoutWaitInSeconds))
                {
                    return cUpdateMonitorWaitTimeoutBeforeStart;
                }

                return timeoutWaitInSeconds;
            }
        }

        /// <summary>
        /// Falls back to 60 on an exception or on text that is not an integer.
        /// </summary>
        public int UpdateMonitorWaitTimeout
        {
            get
            {
                try
                {
                    var sWaitTimeout = (string)_configManager[Name, cCfgUpdateMonitorWaitTimeout, cUpdateMonitorWaitTimeout];

                    var timeoutWaitInSeconds = 0;
                    if (!int.TryParse(sWaitTimeout, out timeoutWaitInSeconds))
                    {
                        return cUpdateMonitorWaitTimeout;
                    }

                    return timeoutWaitInSeconds;
                }
                catch (Exception)
                {
                    return cUpdateMonitorWaitTimeout;
                }
            }
        }

        /// <summary>
        /// The lookup default is passed as the string "False". Boolean.TryParse ignores case, so
        /// "true" and "TRUE" both give true. Text such as "1" or "yes" fails and gives false.
        /// </summary>
        public bool UpdateMonitorCheckUpdatesOnWaitTimeout
        {
            get
            {
                bool checkUpdatesOnWaitTimeout;
                try
                {
                    var flag = (string)_configManager[Name, cCfgUpdateMonitorCheckUpdatesOnWaitTimeout, cUpdateMonitorCheckUpdatesOnWaitTimeout.ToString()];
                    if (!Boolean.TryParse(flag, out checkUpdatesOnWaitTimeout))
                    {
                        return cUpdateMonitorCheckUpdatesOnWaitTimeout;
                    }

                    return checkUpdatesOnWaitTimeout;
                }
                catch (Exception)
                {
                    return cUpdateMonitorCheckUpdatesOnWaitTimeout;
                }
            }
        }

        /// <summary>
        /// Falls back to 0 when the value is missing or unparsable. Exceptions propagate to the
        /// caller.
        /// </summary>
        public int NotificationMonitorWaitBeforeStart
        {
            get
            {
                var sWaitTimeout = (string)_configManager[Name, cCfgNotificationMonitorWaitBeforeStart, null];

                var timeoutWaitInSeconds = 0;
                if (!int.TryParse(sWaitTimeout, out timeoutWaitInSeconds))
                {
                    return cNotificationMonitorWaitTimeoutBeforeStart;
                }

                return timeoutWaitInSeconds;
            }
        }

        /// <summary>
        /// Falls back to 300 on an exception or a parse failure.
        /// </summary>
        public int NotificationMonitorWaitTimeout
        {
            get
            {
                try
                {
                    var sWaitTimeout = (string)_configManager[Name, cCfgNotificationMonitorWaitTimeout, cNotificationMonitorWaitTimeout];

                    var timeoutWaitInSeconds = 0;
                    if (!int.TryParse(sWaitTimeout, out timeoutWaitInSeconds))
                    {
                        return cNotificationMonitorWaitTimeout;
                    }

                    return timeoutWaitInSeconds;
                }
                catch (Exception)
                {
                    return cNotificationMonitorWaitTimeout;
                }
            }
        }

        /// <summary>
        /// Parsed like the waits, with a fallback of 50. A zero or negative value is returned as it
        /// is.
        /// </summary>
        public int NotificationMonitorPartSize
        {
            get
            {
                try
                {
                    var sWaitTimeout = (string)_configManager[Name, cCfgNotificationMonitorPartSize, cNotificationMonitorPartSize];

                    var timeoutWaitInSeconds = 0;
                    if (!int.TryParse(sWaitTimeout, out timeoutWaitInSeconds))
                    {
                        return cNotificationMonitorPartSize;
                    }

                    return timeoutWaitInSeconds;
                }
                catch (Exception)
                {
                    return cNotificationMonitorPartSize;
                }
            }
        }
        /// <summary>
        /// The section under which every key above is looked up. It takes the dispatcher's name.
        /// </summary>
        public string Name
        {
            get { return Dispatcher.c_Name; }
        }

        #endregion
    }
}
