namespace MelmeLin.Common.Exceptions {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ApplicationMgrMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ApplicationMgrMessages() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelmeLin.Common.Exceptions.ApplicationMgrMessages", typeof(ApplicationMgrMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string E_EAP_APPLICATION_ADD {
            get {
                return ResourceManager.GetString("E_EAP_APPLICATION_ADD", resourceCulture);
            }
        }
        
        internal static string E_EAP_APPLICATION_GET_LIST {
            get {
                return ResourceManager.GetString("E_EAP_APPLICATION_GET_LIST", resourceCulture);
            }
        }
        
        internal static string E_EAP_APPLICATION_UPDATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_APPLICATION_UPDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_APPLICATION_UPDATE_NOTEXIST {
            get {
                return ResourceManager.GetString("E_EAP_APPLICATION_UPDATE_NOTEXIST", resourceCulture);
            }
        }
    }
}
