// Written for this build: the resource class of MelmeLin.Client.Dispatcher.Localization that the component reads and no file
// holds; its keys are the texts (Messages.resx beside it).
namespace MelmeLin.Client.Dispatcher.Localization {
    
    /// <summary>
    /// Exposes each localized text as a static property that looks the text up by a key equal to
    /// the property name.
    /// </summary>
    internal class Messages {
        
        /// <summary>
        /// Cached after first use and shared by every property in the class.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Created on first access, so nothing is loaded until the first text is read.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's full name in this assembly,
                    // or every lookup throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("MelmeLin.Client.Dispatcher.Localization.Messages", typeof(Messages).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// No culture is passed, so the current thread's UI culture selects the text; a key that is
        /// absent from the resources gives null.
        /// </summary>
        internal static string Dispatcher_ServerName {
            get {
                return ResourceManager.GetString("Dispatcher_ServerName");
            }
        }

        internal static string Dispatcher_ServerNameUnknown {
            get {
                return ResourceManager.GetString("Dispatcher_ServerNameUnknown");
            }
        }

        internal static string NOTIFICATIONS_SEND_ERROR_COMMON {
            get {
                return ResourceManager.GetString("NOTIFICATIONS_SEND_ERROR_COMMON");
            }
        }

        /// <summary>
        /// Returned as stored; any formatting of the text is left to the caller.
        /// </summary>
        internal static string NOTIFICATIONS_SEND_ERROR_N {
            get {
                return ResourceManager.GetString("NOTIFICATIONS_SEND_ERROR_N");
            }
        }

        internal static string ProfileMonitor_CacheNotReady {
            get {
                return ResourceManager.GetString("ProfileMonitor_CacheNotReady");
            }
        }

        internal static string UpdateMonitor_InvalidCheckSum {
            get {
                return ResourceManager.GetString("UpdateMonitor_InvalidCheckSum");
            }
        }

        internal static string UpdateMonitor_PackageDownloadError {
            get {
                return ResourceManager.GetString("UpdateMonitor_PackageDownloadError");
            }
        }
    }
}
