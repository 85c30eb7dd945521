namespace MelmeLin.Common.Exceptions {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан средством StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ExtMgrMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExtMgrMessages() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelmeLin.Common.Exceptions.ExtMgrMessages", typeof(ExtMgrMessages).Assembly);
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
        ///   Ищет локализованную строку, похожую на Ошибка выполнения операции. Не удалось загрузить расширение по требованию..
        /// </summary>
        internal static string E_EAP_EXTENSION_ALL_RESOLVE_EXCEPTION {
            get {
                return ResourceManager.GetString("E_EAP_EXTENSION_ALL_RESOLVE_EXCEPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения операции. Непредвиденная ошибка при загрузке расширения из файла &apos;{0}&apos;..
        /// </summary>
        internal static string E_EAP_EXTENSION_FROM_FILE_UNEXPECTED_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_EXTENSION_FROM_FILE_UNEXPECTED_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения операции. Ошибка при создании объекта расширения из файла &apos;{0}&apos;..
        /// </summary>
        internal static string E_EAP_EXTENSION_INSTANCE_CREATION_EXCEPTION {
            get {
                return ResourceManager.GetString("E_EAP_EXTENSION_INSTANCE_CREATION_EXCEPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения операции. Объект не реализует интерфейс IExtensionManager..
        /// </summary>
        internal static string E_EAP_EXTENSION_INSTANCE_DOES_NOT_IMPLEMENT_INTERFACE {
            get {
                return ResourceManager.GetString("E_EAP_EXTENSION_INSTANCE_DOES_NOT_IMPLEMENT_INTERFACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения операции. Непредвиденная ошибка при регистрации расширений из файла &apos;{0}&apos;..
        /// </summary>
        internal static string E_EAP_EXTENSION_REGISTEREXTENSIONS_EXCEPTION {
            get {
                return ResourceManager.GetString("E_EAP_EXTENSION_REGISTEREXTENSIONS_EXCEPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения операции. Не удалось загрузить расширение с именем &apos;{0}&apos;..
        /// </summary>
        internal static string E_EAP_EXTENSION_RESOLVE_BY_NAME_EXCEPTION {
            get {
                return ResourceManager.GetString("E_EAP_EXTENSION_RESOLVE_BY_NAME_EXCEPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения операции. Не удалось загрузить расширение по требованию..
        /// </summary>
        internal static string E_EAP_EXTENSION_RESOLVE_EXCEPTION {
            get {
                return ResourceManager.GetString("E_EAP_EXTENSION_RESOLVE_EXCEPTION", resourceCulture);
            }
        }
    }
}
