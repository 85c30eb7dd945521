namespace Aladdin.CAPI.GOST.VipNet.CSP.Localization
{
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан при помощи такого средства, как ResGen
    // или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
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
        ///   Возврат кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Aladdin.CAPI.GOST.VipNet.CSP.Localization.Message", typeof(Message).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        ///   Поиск локализованной строки, например &quot;{0}{1}{2}{3}[{4}]&quot;.
        /// </summary>
        internal static string CONTAINER_NAME_TEMPLATE {
            get {
                return ResourceManager.GetString("CONTAINER_NAME_TEMPLATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, например Invalid container name..
        /// </summary>
        internal static string E_BAD_CONTAINER_NAME {
            get {
                return ResourceManager.GetString("E_BAD_CONTAINER_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, например Bad ukm object..
        /// </summary>
        internal static string E_BAD_UKM {
            get {
                return ResourceManager.GetString("E_BAD_UKM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, например Bad ukm size..
        /// </summary>
        internal static string E_BAD_UKM_SIZE {
            get {
                return ResourceManager.GetString("E_BAD_UKM_SIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, например The container name in upper case must contain only &apos;0-9&apos; and &apos;A-F&apos; characters..
        /// </summary>
        internal static string E_CONTAINER_NAME_UPPER_CASE {
            get {
                return ResourceManager.GetString("E_CONTAINER_NAME_UPPER_CASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, например Exchange key had uncorrect size..
        /// </summary>
        internal static string E_ENC_KEY_HAS_UNCORRECT_SIZE {
            get {
                return ResourceManager.GetString("E_ENC_KEY_HAS_UNCORRECT_SIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, например Not supported applet. ST19SZ68 or ST19SZ66 applet required..
        /// </summary>
        internal static string E_NOT_SUPPORTED_APPLET {
            get {
                return ResourceManager.GetString("E_NOT_SUPPORTED_APPLET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, например Operation is not supported by current CSP.ST ..
        /// </summary>
        internal static string E_OPERATION_IS_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("E_OPERATION_IS_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, например Parameter cannot be null..
        /// </summary>
        internal static string E_PARAMETER_IS_NULL {
            get {
                return ResourceManager.GetString("E_PARAMETER_IS_NULL", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, например Private key does not have a container object..
        /// </summary>
        internal static string E_PRIV_KEY_CONTAINER_IS_NULL {
            get {
                return ResourceManager.GetString("E_PRIV_KEY_CONTAINER_IS_NULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, например Parameter has uncorrect type.    ST2.
        /// </summary>
        internal static string E_UNCORRECT_PARAMETER_TYPE {
            get {
                return ResourceManager.GetString("E_UNCORRECT_PARAMETER_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, например Incorrect parameters number..
        /// </summary>
        internal static string E_WRONG_PARAMS_NUMBER {
            get {
                return ResourceManager.GetString("E_WRONG_PARAMS_NUMBER", resourceCulture);
            }
        }
    }
}
