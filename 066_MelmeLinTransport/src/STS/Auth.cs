using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using Microsoft.IdentityModel.Protocols.WSTrust;
using MelmeLin.Common;
using System.IdentityModel.Selectors;

namespace MelmeLin.Transport.STS
{
	#region Enums and Interfaces

	/// <summary>
	/// Причина ошибки аутентификации
	/// </summary>
    public enum EAuthErrorReason
    {
		/// <summary>
		/// Общее исключение
		/// </summary>
        GeneralException,
		/// <summary>
		/// Произошел ререквест
		/// </summary>
        ReAuthException,
		/// <summary>
		/// Ошибка валидности сертификата
		/// </summary>
        SecurityException,
		/// <summary>
		/// Неверные учетные данные
		/// </summary>
        InvalidCredential,
		/// <summary>
		/// Сбой транспорта
		/// </summary>
        TransportFail,
		/// <summary>
		/// Сервер недоступен
		/// </summary>
        ServerIsNotAvailable
    }

    /// <summary>
    /// Интерфейс для авторизации на STS
    /// </summary>
    public interface IAuth
    {
        /// <summary>
        /// Запуск процесса аутентификации на STS. Генерация события успешности или ошибки аутентификации.
        /// </summary>
        /// <param name="credentialType">
        /// Тип учетных данных клиента
        /// </param>
        void Authenticate(EClientCredentialType credentialType);
        /// <summary>
        /// Отмена аутентификации на STS
        /// </summary>
        void CancelAuthentication();
        /// <summary>
        /// Признак успешной аутентификации
        /// </summary>
        bool IsAuthenticated { get; }

		/// <summary>
		/// Событие при ошибке при вызове функции сервиса
		/// </summary>
		event EventHandler<MethodErrorEventArgs> InvokeFailed;

		/// <summary>
		/// Событие об успешной аутентификации на STS
		/// </summary>
        event EventHandler<AuthEventArgs> Authenticated;
		/// <summary>
		/// Событие об ошибке аутентификации на STS
		/// </summary>
        event EventHandler<AuthErrorEventArgs> NotAuthenticated;

		/// <summary>
		/// Обновление настроек
		/// </summary>
		/// <param name="stsAddress">Адрес STS</param>
		/// <param name="blAddress">Адрес BL</param>
		void UpdateConfiguration(string stsAddress, string blAddress, bool needReconfiguration);
    }
	#endregion
}
