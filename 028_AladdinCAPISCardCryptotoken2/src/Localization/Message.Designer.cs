namespace Aladdin.CAPI.SCard.Cryptotoken2.Localization {
    /// <summary>
    /// Localized messages for this assembly.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Message {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Message() {
        }
        
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Aladdin.CAPI.SCard.Cryptotoken2.Localization.Message", typeof(Message).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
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
        /// Looks up a localized string similar to Incompatible FormatParams!
        ///      Incorrect combination: {0}: false and {1}: true..
        /// </summary>
        internal static string E_FORMAT_PARAMS_COMPATIBILITY {
            get {
                return ResourceManager.GetString("E_FORMAT_PARAMS_COMPATIBILITY", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Invalid combination of multiple authenticators..
        /// </summary>
        internal static string E_INVALID_COMBINATION_OF_AUTHENTICATORS_TYPES {
            get {
                return ResourceManager.GetString("E_INVALID_COMBINATION_OF_AUTHENTICATORS_TYPES", resourceCulture);
            }
        }
    }
}
