using System;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.UserStoreSyncStubs
{
    /// <summary>
    /// Вспомогательный класс для синхронизации хранилищ пользователей.
    /// Данный класс написан для того, чтобы не ломало поведение сервиса до момента внедрения синхронизации.
    /// Если этот класс инициализируется не установленных параметрах синхронизации, то он все должен вернуть
    /// поведение равным отсутствию синхронизации.
    /// </summary>
    public static class UserStoreSyncHelper
    {
        private static object __lock = new object();

        /// <summary>
        /// Проверяет является ли токен установленным токеном.
        /// </summary>
        public static bool IsUserStore(string tokenId)
        {
            // Null returns false. Any id containing "_" counts, and GetTokenId always inserts one.
            return tokenId != null && tokenId.Contains("_");
        }

        /// <summary>
        /// Идентификатор токена.
        /// </summary>
        /// <param name="userExternalId">Идентификатор пользователя во внешней базе.</param>
        /// <param name="userName">Имя пользователя</param>
        /// <returns>Идентификатор токена.</returns>
        public static string GetTokenId(string userExternalId, string userName)
        {
            // Machine "WS01" and user "ivan" give "WS01_IVAN". The result is at most 23 + 1 + 23 =
            // 47 characters. ToUpper uses the current culture.
            string tokenId = TrimString(Environment.MachineName, 23) + "_" + TrimString(userName,23);
            return tokenId.ToUpper();
        }

        /// <summary>
        /// Серийный номер токена.
        /// </summary>
        /// <param name="userExternalId">Идентификатор пользователя во внешней базе.</param>
        /// <param name="userName">Имя пользователя</param>
        /// <returns>Номер токена.</returns>
        public static string GetTokenSerialNumber(string userExternalId, string userName)
        {
            // The serial number is always identical to the token id.
            return UserStoreSyncHelper.GetTokenId(userExternalId, userName);
        }

        /// <summary>
        /// Метка на токене.
        /// </summary>
        /// <param name="userName">Имя пользователя</param>
        /// <returns>Метка токена.</returns>
        public static string GetTokenLabel(string userName)
        {
            // Only the user name is cut to 450 characters, so the formatted label can be longer
            // than that.
            return string.Format(Messages.I_EAP_COMMON_USER_STORE_LABEL_FORMAT, TrimString(userName, 450));
        }

        /// <summary>
        /// size counts UTF-16 chars. A null value throws NullReferenceException.
        /// </summary>
        private static string TrimString(string value, int size)
        {
            if (value.Length > size)
            {
                value = value.Substring(0, size);
            }
            return value;
        }

        public static ICryptoService CryptoServiceInMemoryStub;

        /// <summary>
        /// The factory runs only while the field is null. Later factories are ignored, and a
        /// factory that returns null is called again on the next request.
        /// </summary>
        public static ICryptoService GetCryptoServiceInMemoryStub(Func<ICryptoService> factory)
        {
            lock (__lock)
            {
                if (CryptoServiceInMemoryStub == null)
                {
                    CryptoServiceInMemoryStub = factory();
                }

                return CryptoServiceInMemoryStub;
            }
        }

    }
}
