using System;

using Aladdin.SecureLogon.Localization;
using Aladdin.Logging;


namespace Aladdin.SecureLogon
{
    /// <summary>
    /// Делегат - функция сервера, которая посылает зашифрованный пароль аутентификатора
    /// </summary>
    /// <param name="slAuthenticatorId">ID аутентификатора</param>
    /// <returns>Зашифрованный пароль аутентификатора</returns>
    public delegate Byte[] TGetEncryptedPassword(UInt16 slAuthenticatorId);

    /// <summary>
    /// Режим создания пароля
    /// </summary>
    public enum TPasswordMode : byte
    {
        /// <summary>
        /// Zero is the default for the field and for any uninitialised TPasswordMode, so new
        /// authenticators start as Unknown until a mode is set.
        /// </summary>
        PasswordMode_Unknown = 0 /* !< Неизвестно */,
        PasswordMode_Manual,     /* !< Создан вручную */
        PasswordMode_Random,     /* !< Создан случайно */
        WindowsPassword = 1,     /* профиль: пароль Windows */
        EmailAccountPassword = 2 /* профиль: пароль почтовой учётной записи */
    }

    /// <summary>
    /// Интерфейс для аутентификатора
    /// </summary>
    public interface ISlAuthenticator
    {
        /// <summary>
        /// Свойство получения/установки имени учетной записи SecureLogon
        /// </summary>
        String LogonName
        { get; set; }

        /// <summary>
        /// Свойство получения/установки домена (пустая строка означает, что домен не задан)
        /// </summary>
        String Domain
        { get; set; }

        /// <summary>
        /// Свойство получения ID аутентификатора
        /// </summary>
        UInt16 Id
        { get; }

        /// <summary>
        /// Свойство получения/установки SID аутентификатора
        /// </summary>
        Byte[] Sid
        { get; set; }

        /// <summary>
        /// Свойство получения флага "аутентификатор принят по умолчанию"
        /// </summary>
        Boolean IsDefault
        { get; }

        /// <summary>
        /// Свойство получения/установки режим создания пароля аутентификатора
        /// </summary>
        TPasswordMode PasswordMode
        { get; set; }

        /// <summary>
        /// Свойство получения даты установки текущего пароля аутентификатора
        /// </summary>
        DateTime PasswordCreateDate
        { get; }

        /// <summary>
        /// Свойство получения даты создания аутентификатора
        /// </summary>
        DateTime AuthCreateDate
        { get; }

        /// <summary>
        /// Свойство получения зашифрованного пароля аутентификатора с использованием
        /// CMAC-MASTER-SECTRET
        /// </summary>
        Byte[] EncryptedPassword
        { get; }

        /// <summary>
        /// Метод изменения пароля аутентификатора
        /// </summary>
        /// <param name="newEncryptedPassword"> зашифрованный с использованием CMAC-MASTER_SECRET новый пароль аутентификатора</param>
        void ChangePassword(Byte[] newEncryptedPassword);
    }

    /// <summary>
    /// Класс реализует интерфейс ISlAuthenticator
    /// </summary>
    public class CSlAuthenticator : ISlAuthenticator
    {
        #region Поля класса

        /// <summary>
        /// Used only by the EncryptedPassword getter, which passes it this authenticator's Id to
        /// fetch the password lazily.
        /// </summary>
        private TGetEncryptedPassword m_get_authenticators_password_func;

        /// <summary>
        ///Значение LogonName 
        /// </summary>
        String m_logon_name = String.Empty;

        /// <summary>
        ///Значение Domain
        /// </summary>
        String m_domain_name = String.Empty;

        /// <summary>
        ///Id 
        /// </summary>
        readonly UInt16 m_auth_id;

        /// <summary>
        ///Sid (null - по умолчанию, означает отсутствие Sid) 
        /// </summary>
        Byte[] m_sid = null;
        /// <summary>
        ///Значение IsDefault
        /// </summary>
        Boolean m_default = false;

        /// <summary>
        ///Значение PasswordMode
        /// </summary>
        TPasswordMode m_pass_mode = TPasswordMode.PasswordMode_Unknown;

        /// <summary>
        ///Значение PasswordCreateDate
        /// </summary>
        DateTime m_pass_creation_date = DateTime.Now;

        /// <summary>
        ///Значение AuthCreateDate
        /// </summary>
        DateTime m_auth_creation_date = DateTime.Now;

        /// <summary>
        ///Значение  EncryptedPassword
        /// </summary>
        Byte[] m_encrypted_password = null;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="newAuthId">Id нового аутентификатора</param>
        /// <param name="get_authenticators_password_func">Функция, которая может выдать пароль аутентификатора по его Id</param>
        [PublicAspect]
        public CSlAuthenticator(UInt16 newAuthId, TGetEncryptedPassword get_authenticators_password_func)
        {
            // Id is readonly and can be set only here. Every server fetch for this object uses
            // this value.
            m_auth_id = newAuthId;
            m_get_authenticators_password_func = get_authenticators_password_func;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Свойство получения/установки имени учетной записи SecureLogon
        /// </summary>
        public String LogonName
        { get => m_logon_name; set => m_logon_name = value; }

        /// <summary>
        /// Свойство получения/установки домена (пустая строка означает, что домен не задан)
        /// </summary>
        public String Domain
        { get => m_domain_name; set => m_domain_name = value; }

        /// <summary>
        /// Свойство получения ID аутентификатора
        /// </summary>
        public UInt16 Id
        { get => m_auth_id; }

        /// <summary>
        /// Свойство получения/установки SID аутентификатора
        /// </summary>
        public byte[] Sid
        { get => m_sid; set => m_sid = value; }

        /// <summary>
        /// Свойство получения флага "аутентификатор принят по умолчанию"
        /// </summary>
        public Boolean IsDefault
        { get => m_default; set => m_default = value; }

        /// <summary>
        /// Свойство получения/установки режим создания пароля аутентификатора
        /// </summary>
        public TPasswordMode PasswordMode
        { get => m_pass_mode; set => m_pass_mode = value; }

        /// <summary>
        /// Свойство получения даты установки текущего пароля аутентификатора
        /// </summary>
        public DateTime PasswordCreateDate
        { get => m_pass_creation_date; set => m_pass_creation_date = value; }

        /// <summary>
        /// Свойство получения даты создания аутентификатора
        /// </summary>
        public DateTime AuthCreateDate
        { get => m_auth_creation_date; set => m_auth_creation_date = value; }

        /// <summary>
        /// Свойство получения зашифрованного пароля аутентификатора с использованием
        /// CMAC-MASTER-SECTRET
        /// </summary>
        public byte[] EncryptedPassword
        {
            get
            {
                // The cached value doubles as the "not fetched yet" marker, so the server delegate
                // runs on first read and again on every later read while the stored value is still
                // null. Assigning null through the setter forces the next read to fetch again.
                if (m_encrypted_password == null)
                {
                    // The delegate stored by the constructor is called without a null check, so an
                    // authenticator built with a null function throws NullReferenceException here
                    // on the first read of an unfetched password. If the server returns null,
                    // nothing is cached and the next read asks again.
                    m_encrypted_password = m_get_authenticators_password_func(m_auth_id);
                }
                return m_encrypted_password;
            }
            // The setter is public on the class although the interface exposes only a getter. It
            // skips the null check in ChangePassword and does not move PasswordCreateDate.
            set => m_encrypted_password = value;
        }


        #endregion

        #region Методы интерфейса

        /// <summary>
        /// Метод изменения пароля аутентификатора
        /// </summary>
        /// <param name="newEncryptedPassword">
        /// Зашифрованный с использованием CMAC-MASTER_SECRET новый пароль аутентификатора
        /// </param>
        [PublicAspect]
        public void ChangePassword(Byte[] newEncryptedPassword)
        {
            // An empty array passes this check. Only null is rejected as a bad encrypted password.
            if (newEncryptedPassword == null)
            {
                throw new CSlBadEncryptedPasswordException();
            }

            // This goes through the property setter, which only stores the array reference, so
            // later changes to the caller's array show through EncryptedPassword. The null check
            // above matters because a stored null would make the next read fetch from the server
            // instead of returning the new password.
            EncryptedPassword = newEncryptedPassword;
            // The password date moves only here, after the new value is stored. Setting
            // EncryptedPassword directly leaves PasswordCreateDate unchanged, and a rejected null
            // argument changes neither field.
            m_pass_creation_date = DateTime.Now;
        }

        #endregion

    }


    #region Исключения, которые можно выкинуть при вызове методов классов пакета

    /// <summary>
    /// Исключение, которое выкидывается в случае попытки создания множества аутентификаторов (их количество должно быть конечно)
    /// </summary>
    [DebugAspect]
    public class CSlTooManyAuthenticatorsException : Exception
    {
        /// <summary>
        /// The message comes from the localization resources, so its text depends on the current UI
        /// culture when the exception is created.
        /// </summary>
        public CSlTooManyAuthenticatorsException() : base(Localization.Message.E_TOO_MANY_AUTHENTICATORS) { }
    }

    /// <summary>
    /// Исключение, которое выкидывается в случае попытки добавления в множество аутентификаторов пароля неизвестного типа
    /// </summary>
    [DebugAspect]
    public class CSlUnsupportedPasswordTypeException : Exception
    {
        public CSlUnsupportedPasswordTypeException() : base(Localization.Message.E_UNSUPPORTED_PASSWORD_TYPE) { }
    }

    /// <summary>
    /// Исключение, которое выкидывается в случае задания ошибочного LogonName
    /// </summary>
    [DebugAspect]
    public class CSlBadLogonNameException : Exception
    {
        /// <summary>
        /// The field name is passed untranslated into a localized template, so the same template
        /// serves LogonName, Domain, Sid and EncryptedPassword errors.
        /// </summary>
        public CSlBadLogonNameException() : base(
               String.Format(Localization.Message.E_BAD_AUTHENTICATORS_FIELD_VALUE, "LogonName")) { }
    }

    /// <summary>
    /// Исключение, которое выкидывается в случае задания ошибочного имени домена
    /// </summary>
    [DebugAspect]
    public class CSlBadDomainException : Exception
    {
        public CSlBadDomainException() : base(
            String.Format(Localization.Message.E_BAD_AUTHENTICATORS_FIELD_VALUE, "Domain")) { }
    }

    /// <summary>
    /// Исключение, которое выкидывается в случае задания ошибочного SID
    /// </summary>
    [DebugAspect]
    public class CSlBadSidException : Exception
    {
        public CSlBadSidException() : base(
            String.Format(Localization.Message.E_BAD_AUTHENTICATORS_FIELD_VALUE, "Sid")) { }
    }

    /// <summary>
    /// Исключение, которое выкидывается в случае передачи методу неправильного зашифрованного пароля аутентификатора 
    /// </summary>
    [DebugAspect]
    public class CSlBadEncryptedPasswordException : Exception
    {
        public CSlBadEncryptedPasswordException() : base(
            String.Format(Localization.Message.E_BAD_AUTHENTICATORS_FIELD_VALUE, "EncryptedPassword")) { }
    }

    /// <summary>
    /// Исключение, которое выкидывается если тип пароля явно запрещен при инициализации системы множеством аутентификаторов
    /// </summary>
    [DebugAspect]
    public class CSlBannedPasswordTypeException : Exception
    {
        public CSlBannedPasswordTypeException() : base(Localization.Message.E_BANNED_PASSWORD_TYPE) { }
    }

    #endregion
}
