namespace Aladdin.SecureLogon.Localization {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Message {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Message() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Aladdin.SecureLogon.Localization.Message", typeof(Message).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E_TOO_MANY_AUTHENTICATORS.
        /// </summary>
        internal static string E_TOO_MANY_AUTHENTICATORS {
            get {
                return ResourceManager.GetString("E_TOO_MANY_AUTHENTICATORS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E_UNSUPPORTED_PASSWORD_TYPE.
        /// </summary>
        internal static string E_UNSUPPORTED_PASSWORD_TYPE {
            get {
                return ResourceManager.GetString("E_UNSUPPORTED_PASSWORD_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E_BAD_AUTHENTICATORS_FIELD_VALUE.
        /// </summary>
        internal static string E_BAD_AUTHENTICATORS_FIELD_VALUE {
            get {
                return ResourceManager.GetString("E_BAD_AUTHENTICATORS_FIELD_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E_BANNED_PASSWORD_TYPE.
        /// </summary>
        internal static string E_BANNED_PASSWORD_TYPE {
            get {
                return ResourceManager.GetString("E_BANNED_PASSWORD_TYPE", resourceCulture);
            }
        }
    }
}
