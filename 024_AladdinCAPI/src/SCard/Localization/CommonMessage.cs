/*
 * Typed accessors for the shared messages of the applet services, each looked up by its key in the
 * CommonMessage resources of this assembly.
 */
namespace Aladdin.CAPI.SCard.Localization {
    /// <summary>
    ///   Общие сообщения служб апплетов (класс ресурса со строгой типизацией).
    /// </summary>
    public class CommonMessage {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created on first access and reused afterwards, and every lookup
                // below goes through it.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the full name of the embedded resource, or lookups
                    // fail with MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Aladdin.CAPI.SCard.Localization.CommonMessage", typeof(CommonMessage).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// While this is null, GetString uses the current thread's UI culture; setting it forces
        /// one culture for every message.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string E_INIT_APPLET {
            get {
                // Returns null when no resource with this key exists for the culture or any of its
                // fallbacks.
                return ResourceManager.GetString("E_INIT_APPLET", resourceCulture);
            }
        }

        public static string E_INVALID_USER_TYPE_FOR_CHANGE_AUTH_DATA {
            get {
                return ResourceManager.GetString("E_INVALID_USER_TYPE_FOR_CHANGE_AUTH_DATA", resourceCulture);
            }
        }

        public static string E_NO_AUTHENTICATORS_SELECTED {
            get {
                return ResourceManager.GetString("E_NO_AUTHENTICATORS_SELECTED", resourceCulture);
            }
        }

        public static string E_NO_AUTH_TYPE_SELECTED {
            get {
                return ResourceManager.GetString("E_NO_AUTH_TYPE_SELECTED", resourceCulture);
            }
        }

        public static string E_READER_SESSION_IS_NOT_DEFINED {
            get {
                return ResourceManager.GetString("E_READER_SESSION_IS_NOT_DEFINED", resourceCulture);
            }
        }
    }
}
