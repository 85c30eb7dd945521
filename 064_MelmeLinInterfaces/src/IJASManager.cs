/*
 * Declares the service contract for one-time-password (OTP), messaging and U2F tokens, together
 * with connection settings, health pings and email notices. Most token operations identify a token
 * by a string external identifier. Listing U2F tokens is paged and also returns the total match
 * count.
 */
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.JAS;
using MelmeLin.Admin.Interfaces.JAS;
using MelmeLin.Common;
using MelmeLin.Common.SmartList;
using System;
using System.Linq.Expressions;
using SortParameter = MelmeLin.Common.SmartList.SortParameter;

namespace MelmeLin.Interfaces
{
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "high coupling")]
  public interface IJASManager
  {
    void RefreshCachedEntities();

    void Ping();
    void PingQrCodeWebService(JasConnectionSettings settings);

    /// <summary>
    /// Exposed as an expression tree rather than a compiled delegate, so it can be composed into
    /// Token queries; IsOtpTokenModel answers the same kind of question for a single model id.
    /// </summary>
    Expression<Func<Token, bool>> NotOtpTokenModelExpression { get; }

    bool IsOtpTokenModel(int tokenModelId);

    /// <summary>
    /// Checks an applet type by numeric id; the overload below checks it by its global id string
    /// instead.
    /// </summary>
    bool IsOtpAppletType(int appletTypeId);

    bool IsOtpAppletType(string appletTypeGlobalId);

    OtpToken GetOtpToken(string externalId);
    void CreateOtpToken(Admin.Interfaces.JAS.OtpToken token);
    void DeleteOtpToken(string externalId);
    void LockOtpToken(string externalId, bool isLocked);
    void UpdateOtpToken(OtpToken otpToken);
    void PublishHardwareOtpToken(OtpToken otpToken);
    /// <summary>
    /// sendNotification defaults to true, so callers must pass false explicitly to skip the notice.
    /// </summary>
    void UpdateOtpPin(string externalId, string newOtpPin, bool sendNotification = true);
    /// <summary>
    /// Takes two OTP password values rather than one; the bool result reports whether the counters
    /// were synchronised.
    /// </summary>
    bool SyncOtpTokenCounters(string externalId, string otpPassword1, string otpPassword2);
    OtpAlgorithmInfo[] GetSupportedOtpAlgorithms();


    MessagingToken GetMessagingToken(string externalId);
    void CreateMessagingToken(MessagingToken token);
    void DeleteMessagingToken(string externalId);
    void LockMessagingToken(string externalId, bool isLocked);
    void UpdateMessagingToken(MessagingToken token);
    /// <summary>
    /// Same default as UpdateOtpPin: a notification is sent unless false is passed.
    /// </summary>
    void UpdateMessagingTokenPin(string externalId, string newPin, bool sendNotification = true);


    /// <summary>
    /// start is the first record position and size the page length; totalCount returns the count of
    /// all matches, not just this page.
    /// </summary>
    U2fToken[] GetU2fTokens(JmsU2fTokenSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);
    U2fToken GetU2fToken(string externalId);
    U2fToken UpdateU2fToken(U2fToken token);
    void CreateU2fToken(U2fToken token);
    bool DeleteU2fToken(string externalId);
    U2fToken EnableU2fToken(string externalId, bool isLocked);
    U2fSettings GetU2fTokenSettings();
    #region Email

    /// <summary>
    /// Отправить по E-mail уведомление о создании OTP токена.
    /// </summary>
    /// <param name="profile">Профиль пользователя.</param>
    /// <param name="token">Параметры OTP токена.</param>
    /// <param name="issuer">Имя администратора.</param>
    /// <param name="tokenPin">ПИН-код OTP токена.</param>
    void SendCreateOtpEmailNotitication(Profile profile, OtpToken token, string issuer, string tokenPin);

    void SendChangePinEmailNotitication(BaseToken token, string tokenPin);

    #endregion
    void UpdateJasConnectionConfig(JasConnectionSettings config);

    /// <summary>
    /// decryptPassword defaults to true, so a caller wanting the password left undecrypted must
    /// pass false.
    /// </summary>
    JasConnectionSettings GetJasConnectionConfig(bool decryptPassword = true);
    void SendCustomMessage(string[] phones, string message, int ttl);
  }
}
