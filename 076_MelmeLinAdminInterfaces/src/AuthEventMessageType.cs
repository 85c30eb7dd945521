using MelmeLin.Common.Localization;
using System.ComponentModel;

namespace MelmeLin.Admin.Interfaces
{
  /// <summary>
  /// Authentication outcome codes. The values are positional from 0, so inserting a member shifts
  /// every later code.
  /// </summary>
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum AuthEventMessageType : int
  {
    /// <summary>
    /// ѕользователь аутентифицирован
    /// </summary>
    Authenticated,

    /// <summary>
    /// ѕользователь не прошел аутентификацию
    /// </summary>
    NotAuthenticated,

    /// <summary>
    /// ѕользователь не прошел аутентификацию с ошибкой
    /// </summary>
    NotAuthenticatedWithError,

    /// <summary>
    /// Ќеуспешное завершение аутентификации из-за превышения количества попыток
    /// </summary>
    BlockedDueToBruteforce,

    /// <summary>
    /// —тартовала посылка ответа от удаленного пользователя
    /// </summary>
    MessagingBeginAuth,

    /// <summary>
    /// ѕользователь не аутентифицирован с ошибкой
    /// </summary>
    MessagingBeginAuthError,

    /// <summary>
    /// ѕользователь аутентифицирован
    /// </summary>
    MessagingAuthenticated,

    /// <summary>
    /// ѕользователь не аутентифицирован
    /// </summary>
    MessagingNotAuthenticated,

    /// <summary>
    /// ѕользователь не аутентифицирован с ошибкой
    /// </summary>
    MessagingNotAuthenticatedWithError,

    /// <summary>
    /// U2F операция была инициирована
    /// </summary>
    U2fBeginOperation,

    /// <summary>
    /// Ќеудачное начало U2F операции
    /// </summary>
    U2fBeginOperationError,

    /// <summary>
    /// U2F операция выполнена успешно
    /// </summary>
    U2fOperationSuccess,

    /// <summary>
    /// U2F операция не прошла
    /// </summary>
    U2fOperationFailed,

    /// <summary>
    /// Value 13. This is the last of the U2F outcomes.
    /// </summary>
    U2fOperationError,
  }
}
