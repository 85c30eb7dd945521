namespace Aladdin.CAPI.SCard.RuToken.Localization {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и др.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // Класс с помощью таких средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Message {
        /// <summary>
        /// Created on first use and then reused for every string lookup from this class.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Stays null until Culture is set; with null, ResourceManager.GetString uses the current
        /// thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Message() {
        }
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The check and assignment are not locked, so two threads may each build a
                // manager; either one gives the same lookups.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the namespace and name of the embedded .resx, or
                    // every lookup below finds nothing.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Aladdin.CAPI.SCard.RuToken.Localization.Message", typeof(Message).Assembly);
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
            // Setting this affects all later lookups through this class in every thread, since the
            // field is static.
            set {
                resourceCulture = value;
            }
        }
        /// <summary>
        ///   Ищет локализованную строку, похожую на Информация для аплета имеет неверный тип.
        /// </summary>
        internal static string E_APPLET_INFO_HAS_INVALID_TYPE {
            get {
                // Each property passes its own name as the resource key; renaming a key in the
                // .resx without regenerating breaks the lookup.
                return ResourceManager.GetString("E_APPLET_INFO_HAS_INVALID_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аплет не найден.
        /// </summary>
        internal static string E_APPLET_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_APPLET_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задан неверный тип аутентификации.
        /// </summary>
        internal static string E_BAD_AUTH_TYPE {
            get {
                return ResourceManager.GetString("E_BAD_AUTH_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задан неверный серийный номер.
        /// </summary>
        internal static string E_BAD_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("E_BAD_SERIAL_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Структура параметров в аплете не задана.
        /// </summary>
        internal static string E_NO_AUTH_TYPE_SELECTED {
            // The key names an authentication type, but the text describes a missing parameter
            // structure; callers go by the key.
            get {
                return ResourceManager.GetString("E_NO_AUTH_TYPE_SELECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аутентификаторы не определены.
        /// </summary>
        internal static string E_NO_AUTHENTICATORS_SELECTED {
            get {
                return ResourceManager.GetString("E_NO_AUTHENTICATORS_SELECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В аплете не задан тип данных.
        /// </summary>
        internal static string E_NO_DATA_TYPE_SELECTED {
            get {
                return ResourceManager.GetString("E_NO_DATA_TYPE_SELECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нулевое значение параметра.
        /// </summary>
        internal static string E_NULL_FORMAT_PARAMS {
            // Used when format parameters are null.
            get {
                return ResourceManager.GetString("E_NULL_FORMAT_PARAMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экземпляр сессии в аплете не определен.
        /// </summary>
        internal static string E_READER_SESSION_IS_NOT_DEFINED {
            // Matches the constructor that takes no reader session, where m_reader_session stays
            // null.
            get {
                return ResourceManager.GetString("E_READER_SESSION_IS_NOT_DEFINED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Определено слишком много аутентификаторов.
        /// </summary>
        internal static string E_TOO_MANY_AUTHENTICATORS_SELECTED {
            // Paired with E_NO_AUTHENTICATORS_SELECTED for the two bounds of the authenticator
            // count.
            get {
                return ResourceManager.GetString("E_TOO_MANY_AUTHENTICATORS_SELECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задан некорректный(неверный) параметр.
        /// </summary>
        internal static string E_UNCORRECT_PARAMETER {
            get {
                return ResourceManager.GetString("E_UNCORRECT_PARAMETER", resourceCulture);
            }
        }
    }
}
