namespace MelmeLin.Cryptography.Utils.Localization {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Messages() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MelmeLin.Cryptography.Utils.Localization.Messages", typeof(Messages).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string I_CRYPTO_ALG_NOT_FOUND {
            get {
                return ResourceManager.GetString("I_CRYPTO_ALG_NOT_FOUND", resourceCulture);
            }
        }

        internal static string I_CRYPTO_ANY_ALG_NOT_FOUND {
            get {
                return ResourceManager.GetString("I_CRYPTO_ANY_ALG_NOT_FOUND", resourceCulture);
            }
        }

        internal static string I_CRYPTO_CERT_INVALID_CSP {
            get {
                return ResourceManager.GetString("I_CRYPTO_CERT_INVALID_CSP", resourceCulture);
            }
        }

        internal static string I_CRYPTO_CERT_NOT_FOUND {
            get {
                return ResourceManager.GetString("I_CRYPTO_CERT_NOT_FOUND", resourceCulture);
            }
        }

        internal static string I_CRYPTO_CHECK_CONTROL_DATA_ERROR {
            get {
                return ResourceManager.GetString("I_CRYPTO_CHECK_CONTROL_DATA_ERROR", resourceCulture);
            }
        }

        internal static string I_CRYPTO_COMPOSITE_KEY_CONSTRUCT_ERROR {
            get {
                return ResourceManager.GetString("I_CRYPTO_COMPOSITE_KEY_CONSTRUCT_ERROR", resourceCulture);
            }
        }

        internal static string I_CRYPTO_COMPOSITE_KEY_INVALID_DATA {
            get {
                return ResourceManager.GetString("I_CRYPTO_COMPOSITE_KEY_INVALID_DATA", resourceCulture);
            }
        }

        internal static string I_CRYPTO_COMPOSITE_KEY_SERIALIZE_ERROR {
            get {
                return ResourceManager.GetString("I_CRYPTO_COMPOSITE_KEY_SERIALIZE_ERROR", resourceCulture);
            }
        }

        internal static string I_CRYPTO_IMPORT_TMP_KEY_ERROR {
            get {
                return ResourceManager.GetString("I_CRYPTO_IMPORT_TMP_KEY_ERROR", resourceCulture);
            }
        }

        internal static string I_CRYPTO_INVALID_SERVER_KEY_HANDLE {
            get {
                return ResourceManager.GetString("I_CRYPTO_INVALID_SERVER_KEY_HANDLE", resourceCulture);
            }
        }

        internal static string I_CRYPTO_PASS_NOT_SPECIFIED {
            get {
                return ResourceManager.GetString("I_CRYPTO_PASS_NOT_SPECIFIED", resourceCulture);
            }
        }

        internal static string I_CRYPTO_PLUGIN_NOT_FOUND {
            get {
                return ResourceManager.GetString("I_CRYPTO_PLUGIN_NOT_FOUND", resourceCulture);
            }
        }

        internal static string I_CRYPTO_SUBMASTER_KEY_ABSENT {
            get {
                return ResourceManager.GetString("I_CRYPTO_SUBMASTER_KEY_ABSENT", resourceCulture);
            }
        }

        internal static string I_CRYPTO_SUBMASTER_KEY_CONSTRUCT_ERROR {
            get {
                return ResourceManager.GetString("I_CRYPTO_SUBMASTER_KEY_CONSTRUCT_ERROR", resourceCulture);
            }
        }

        internal static string I_CRYPTO_SUBMASTER_KEY_INVALID_DATA {
            get {
                return ResourceManager.GetString("I_CRYPTO_SUBMASTER_KEY_INVALID_DATA", resourceCulture);
            }
        }

        internal static string I_CRYPTO_SUBMASTER_KEY_SERIALIZE_ERROR {
            get {
                return ResourceManager.GetString("I_CRYPTO_SUBMASTER_KEY_SERIALIZE_ERROR", resourceCulture);
            }
        }
    }
}
