// Written for this build: the resource class of MelmeLin.Client.NotificationStore.Localization that the component reads and no file
// holds; its keys are the texts (Messages.resx beside it).
namespace MelmeLin.Client.NotificationStore.Localization {
    
    /// <summary>
    /// Exposes each localized text as a static property that looks the text up by a key equal to
    /// the property name.
    /// </summary>
    internal class Messages {
        
        /// <summary>
        /// Cached after first use and shared by every property below.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Created on first access, so nothing is loaded until the first text is read.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's full name in this assembly,
                    // or every lookup throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("MelmeLin.Client.NotificationStore.Localization.Messages", typeof(Messages).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Uses the current UI culture; a key that is absent from the resources gives null.
        /// </summary>
        internal static string NOTIFICATIONS_SAVING_FAILED {
            get {
                return ResourceManager.GetString("NOTIFICATIONS_SAVING_FAILED");
            }
        }

        internal static string NOTIFICATION_LOADING_FAILED {
            get {
                return ResourceManager.GetString("NOTIFICATION_LOADING_FAILED");
            }
        }

        internal static string NOTIFICATION_OLD_DIRECTORY_RESTORE_FAILED {
            get {
                return ResourceManager.GetString("NOTIFICATION_OLD_DIRECTORY_RESTORE_FAILED");
            }
        }

        internal static string NOTIFICATION_OLD_DIRECTORY_RESTORE_SUCCESS {
            get {
                return ResourceManager.GetString("NOTIFICATION_OLD_DIRECTORY_RESTORE_SUCCESS");
            }
        }
    }
}
