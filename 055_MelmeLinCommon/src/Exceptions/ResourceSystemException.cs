using System;
using System.Runtime.Serialization;
using System.Security;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// Класс исключения - Ошибка при работе с ресурсами
    /// </summary>
    [Serializable]
    public class ResourceSystemException : EAPLocaleException
    {
        #region Константы
        // Отказ в доступе к защищенному хранилищу паролей
        public static readonly string E_EAP_AD_PROTECTED_PASSWORD_STORAGE = "E_EAP_AD_PROTECTED_PASSWORD_STORAGE";
        // Не сделана расшифровка защищенного хранилища паролей
        public static readonly string E_EAP_AD_PROTECTED_PASSWORD_STORAGE_IS_NOT_DECRYPTED = "E_EAP_AD_PROTECTED_PASSWORD_STORAGE_IS_NOT_DECRYPTED";
        // Ошибка при поиске пользователя в AD
        public static readonly string E_EAP_AD_USER_FIND_FAILED = "E_EAP_AD_USER_FIND_FAILED";
        // Поиск по уникальному ключу вернул больше одной записи
        public static readonly string E_EAP_AD_NON_UNIQUE_PRIMARY_KEY = "E_EAP_AD_NON_UNIQUE_PRIMARY_KEY";
        // Ошибка при принудительном обновлении логина Smart-карты доменного пользователя
        public static readonly string E_EAP_AD_FORCE_SMART_LOGON_FAILED = "E_EAP_AD_FORCE_SMART_LOGON_FAILED";
        // контейнер не найден
        public static readonly string E_EAP_AD_CONTAINER_IS_NOT_FOUND = "E_EAP_AD_CONTAINER_IS_NOT_FOUND";
        // Ошибка при загрузке списка пользователей из AD 
        public static readonly string E_EAP_AD_USER_LIST_SEARCH_FAILED = "E_EAP_AD_USER_LIST_SEARCH_FAILED";
        // В базе данных не найден пользователь по ID, это может говорить о том что нарушена целосность данных по ID пользователя.
        public static readonly string E_EAP_AM_USER_NOT_FOUND_BY_SID = "E_EAP_AM_USER_NOT_FOUND_BY_SID";
        // В базе данных не найден компьютер по ID, это может говорить о том что нарушена целосность данных по ID компьютера.
        public static readonly string E_EAP_AM_WORKSTATION_NOT_FOUND_BY_SID = "E_EAP_AM_WORKSTATION_NOT_FOUND_BY_SID";
        // Ошибка при загрузке списка рабочих станций из AD 
        public static readonly string E_EAP_AD_WS_LIST_SEARCH_FAILED = "E_EAP_AD_WS_LIST_SEARCH_FAILED";
        // Ошибка при поиске рабочей станции в AD по ID
        public static readonly string E_EAP_AD_WS_FIND_BY_SID_FAILED = "E_EAP_AD_WS_FIND_BY_SID_FAILED";
        // Ошибка при загрузке дерева объектов из AD по ID объекта
        public static readonly string E_EAP_AD_TREE_LOAD_FAILED = "E_EAP_AD_TREE_LOAD_FAILED";
        // Ошибка при рекурсивной партиционной загрузке дерева объектов
        public static readonly string E_EAP_AD_SUBTREE_LOAD_FAILED = "E_EAP_AD_SUBTREE_LOAD_FAILED";
        // Ошибка при поиске групп пользователей по имени
        public static readonly string E_EAP_AD_GROUPS_LOAD_FAILED = "E_EAP_AD_GROUPS_LOAD_FAILED";
        // Ошибка неправильного логина или пароля
        public static readonly string E_EAP_AD_INVALID_LOGIN_OR_PASSWORD = "E_EAP_AD_INVALID_LOGIN_OR_PASSWORD";
        // Ошибка соединения с сервером каталогов
        public static readonly string E_EAP_AD_CONNECTION_ERROR = "E_EAP_AD_CONNECTION_ERROR";
        // Ошибка содержания доменного прификса в логине
        public static readonly string E_EAP_AD_DUPLICATED_DOMAIN = "E_EAP_AD_DUPLICATED_DOMAIN";
        // Ошибка при поиске группы с заданным именем
        public static readonly string E_EAP_AD_GROUP_FIND_FAILED = "E_EAP_AD_GROUP_FIND_FAILED";
        // Ошибка при поиске организационной единицы 
        public static readonly string E_EAP_AD_CONTAINER_FIND_FAILED = "E_EAP_AD_CONTAINER_FIND_FAILED";
        // Ошибка неподдерживаемого критического расширения
        public static readonly string E_EAP_AD_UNSUPPORTED_CRITICAL_EXTENSIONS = "E_EAP_AD_UNSUPPORTED_CRITICAL_EXTENSIONS";
        // Ошибка получения схемы объекта пользователя в AD 
        public static readonly string E_EAP_AD_GET_USER_SCHEMA_ERROR = "E_EAP_AD_GET_USER_SCHEMA_ERROR";
        // Ошибка - пароль не удовлетворяет требованиям сложности.
        public static readonly string E_EAP_AD_USER_PASSWORD_NOT_COMPLEX = "E_EAP_AD_USER_PASSWORD_NOT_COMPLEX";
        // Ошибка - старый пароль не совпадает.
        public static readonly string E_EAP_AD_USER_INVALID_OLD_PASSWORD = "E_EAP_AD_USER_INVALID_OLD_PASSWORD";
        // Ошибка - для смены пароля необходим защищенный канал LDAP.
        public static readonly string E_EAP_AD_USER_NO_SECURE_CONN_FOR_PASSWORD = "E_EAP_AD_USER_NO_SECURE_CONN_FOR_PASSWORD";
        // Ошибка - Проверка политики не пройдена: новый пароль слишком короток. Он не удовлетворяет минимальной длине и не использовался ранее в истории.
        public static readonly string E_EAP_AD_USER_MIN_PASSWORD_LENGTH_USED_BEFORE = "E_EAP_AD_USER_MIN_PASSWORD_LENGTH_USED_BEFORE";
        // Ошибка - пароль должен быть в виде кода.
        public static readonly string E_EAP_AD_USER_PASSWORD_CLEAR_TEXT = "E_EAP_AD_USER_PASSWORD_CLEAR_TEXT";
        // Ошибка при изменении пароля пользователя, введенный пароль не соответствует требованиям политики. Требуется, задавать пароль отличный от ранее используемых паролей.
        public static readonly string E_EAP_AD_USER_CHANGE_PASSWORD_ERROR = "E_EAP_AD_USER_CHANGE_PASSWORD_ERROR";
        // Ошибка - пароль не сброшен.
        public static readonly string E_EAP_AD_USER_PASSWORD_IS_NOT_RESET = "E_EAP_AD_USER_PASSWORD_IS_NOT_RESET";
        // Ошибка при сбросе пароля, возможно политика требует профиля пользователя.
        public static readonly string E_EAP_AD_USER_RESET_PASSWORD_ERROR = "E_EAP_AD_USER_RESET_PASSWORD_ERROR";
        // Ошибка - нельзя изменить пароль для SC-пользователя
        public static readonly string E_EAP_AM_USER_CHANGE_PASSWORD_WITH_SMARTCARDLOGON = "E_EAP_AM_USER_CHANGE_PASSWORD_WITH_SMARTCARDLOGON";
        // Ошибка при проверки пароля пользователя AD, пароль не прошел проверку
        public static readonly string E_EAP_AD_USER_PASSWORD_VALIDATE_ERROR = "E_EAP_AD_USER_PASSWORD_VALIDATE_ERROR";
        // Ошибка при получении времени последней смены пароля.
        public static readonly string E_EAP_AD_USER_GET_PASSWORD_SET_TIME_ERROR = "E_EAP_AD_USER_GET_PASSWORD_SET_TIME_ERROR";
        #endregion
        #region Конструкторы
        /// <summary>
        /// ID should be one of the codes above. Each string equals its field name and is the key
        /// for the localized message, so changing a value without changing that key breaks the
        /// lookup. The fields are static readonly rather than const, so callers read them at run
        /// time and are not rebuilt when a value changes. InnerEx and Args go to EAPLocaleException
        /// unchanged.
        /// </summary>
        public ResourceSystemException(string ID, Exception InnerEx, params Object[] Args)
            : base(ID, InnerEx, Args)
        {
        }
        /// <summary>
        /// Args go to the base as they are, with no inner exception. A call with a code and one
        /// Exception does not come here: C# prefers the overload below, which matches without
        /// params expansion.
        /// </summary>
        public ResourceSystemException(string ID, params Object[] Args) : base(ID, Args) { }
        /// <summary>
        /// A (code, exception) call resolves here, so the exception becomes the inner exception and
        /// not a message argument. To keep it as the cause while passing message arguments, use the
        /// first overload.
        /// </summary>
        public ResourceSystemException(string ID, Exception InnerEx) : base(ID, InnerEx) { }
        /// <summary>
        /// For codes whose message takes no arguments and that have no underlying cause.
        /// </summary>
        public ResourceSystemException(string ID) : base(ID) { }
        /// <summary>
        /// The runtime calls this by reflection when an instance is deserialized, for example when
        /// the exception crosses an AppDomain or remoting boundary. Without it, deserialization
        /// fails with SerializationException. This class declares no fields, so restoring state is
        /// left entirely to the base.
        /// </summary>
        public ResourceSystemException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
