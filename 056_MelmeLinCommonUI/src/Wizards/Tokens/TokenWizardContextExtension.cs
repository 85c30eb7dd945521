/*
 * Extension methods on TokenWizardContext link the wizard's stored token record with the physical
 * token and applets that a token service reports. GetPhysicalToken and IsTokenConnected resolve
 * the token's model through context.TokenModels. They then match connected tokens by token id and
 * by model GlobalId, ignoring case in the model id. The two applet lookups pair an
 * EnrollAppletParams entry with an applet by GlobalId, one on context.Token and one on
 * context.PhysicalToken. So PhysicalToken must be set before GetCurrentPhysicalApplet,
 * GetTokenCredentials with PIN params, or either Skip method reaches that lookup.
 */
using System;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using MelmeLin.CryptoCore;
using MelmeLin.CryptoCore.Model;
using SYRERIX.Common;
using log4net;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Пользовательское расширение для TokenWizardContext
    /// </summary>
    public static class TokenWizardContextExtension
    {
        /// <summary>
        /// Возвращает физический токен
        /// </summary>
        public static IPhysicalToken GetPhysicalToken(this TokenWizardContext context, ITokenService tokenService)
        {
            // Both null checks and the Token checks run before the service is queried; a missing
            // Token or GlobalId ends the call with a plain Exception rather than an
            // ArgumentException.
            Helpers.CheckNull(context, "tokenWizardContext");
            Helpers.CheckNull(tokenService, "tokenService");
            if (context.Token == null)
            {
                throw new Exception("Enrolling token not found");
            }
            if (context.Token.GlobalId == null)
            {
                throw new Exception("Token GlobalId is null");
            }
            var physicalTokens = tokenService.GetConnectedTokens();
            // SingleOrDefault throws if more than one model shares the id, so duplicate ids in
            // TokenModels fail here instead of yielding null.
            var tokenModel = context.TokenModels.SingleOrDefault(m => m.Id == context.Token.TokenModelId);
            if (tokenModel == null)
            {
                throw new ArgumentException(string.Format("Token model '{0}' was not found.", context.Token.TokenModelId));
            }
            // A match needs both the token id and the model's GlobalId, e.g. a token with the
            // right id but another model is not found; two connected tokens matching both would
            // make SingleOrDefault throw.
            var physicalToken = physicalTokens.SingleOrDefault(t => t.TokenId == context.Token.GlobalId && t.ModelId.Equals(tokenModel.GlobalId, StringComparison.InvariantCultureIgnoreCase));
            if (physicalToken == null)
            {
                throw new ArgumentException(string.Format("Connected physical token '{0}' was not found.", context.Token.GlobalId));
            }
            return physicalToken;
        }

        /// <summary>
        /// Проверяет, подсоединен ли токен
        /// </summary>
        /// <param name="context">Контекст</param>
        /// <param name="tokenService">Обработчик токенов</param>
        /// <returns>Подсоединен ли токен?</returns>
        public static bool IsTokenConnected(this TokenWizardContext context, ITokenService tokenService)
        {
            Helpers.CheckNull(context, "tokenWizardContext");
            Helpers.CheckNull(tokenService, "tokenService");
            if (context.Token == null)
            {
                throw new Exception("Enrolling token not found");
            }
            if (context.Token.GlobalId == null)
            {
                throw new Exception("Token GlobalId is null");
            }
            var physicalTokens = tokenService.GetConnectedTokens();
            var tokenModel = context.TokenModels.SingleOrDefault(m => m.Id == context.Token.TokenModelId);
            if (tokenModel == null)
            {
                throw new ArgumentException(string.Format("Token model '{0}' was not found.", context.Token.TokenModelId));
            }
            // Unlike GetPhysicalToken, no match yields false instead of an exception, and several
            // matches are accepted because Any stops at the first one.
            return physicalTokens.Any(t => t.TokenId == context.Token.GlobalId && t.ModelId.Equals(tokenModel.GlobalId, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Возвращает информацию о текущем апплете
        /// </summary>
        /// <param name="context">Контекст</param>
        /// <param name="enrollAppletParams">Информация о апплете для форматирования</param>
        /// <returns>Апплет</returns>
        public static Applet GetCurrentApplet(this TokenWizardContext context, EnrollAppletParams enrollAppletParams)
        {
            Helpers.CheckNull(context, "context");
            Helpers.CheckNull(enrollAppletParams, "enrollAppletParams");
            Helpers.CheckNull(context.Token, "context.Token");
            // A token with no applet list yields null, but a list that lacks the requested applet
            // makes First throw InvalidOperationException.
            if (context.Token.Applets == null)
            {
                return null;
            }
            return context.Token.Applets.First(a => string.Equals(a.GlobalId, enrollAppletParams.AppletGlobalId, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Возвращает информацию о текущем апплете токена
        /// </summary>
        /// <param name="context">Контекст</param>
        /// <param name="enrollAppletParams">Информация о апплете для форматирования</param>
        /// <returns>Апплет</returns>
        public static ITokenApplet GetCurrentPhysicalApplet(this TokenWizardContext context, EnrollAppletParams enrollAppletParams)
        {
            Helpers.CheckNull(context, "context");
            Helpers.CheckNull(enrollAppletParams, "enrollAppletParams");
            Helpers.CheckNull(context.PhysicalToken, "context.PhysicalToken");
            if (context.PhysicalToken.Applets == null)
            {
                return null;
            }
            // Unlike GetCurrentApplet, a missing applet yields null here, since FirstOrDefault
            // matches AppletId against the params' AppletGlobalId ignoring case.
            return context.PhysicalToken.Applets.FirstOrDefault(a =>  string.Equals( a.AppletId, enrollAppletParams.AppletGlobalId, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Возвращает реквизиты доступа для карточки
        /// </summary>
        /// <param name="context">Контекст</param>
        /// <returns>Реквизиты доступа</returns>
        public static TokenCredentials[] GetTokenCredentials(this TokenWizardContext context)
        {
            Helpers.CheckNull(context, "context");
            // TokenCredentials is a reference type, so when UserCredentials is set, the PIN
            // credentials added below go into that same object held by the context.
            TokenCredentials tokenCredentials = null;
            if (context.UserCredentials != null)
            {
                tokenCredentials = context.UserCredentials;
            }
            if (context.EnrollAppletParams != null)
            {
                // Only Pin and ProtectInt params with a non-blank UserPIN count; e.g. one Pin
                // param with "1234" and one with only spaces give a list of one.
                var paramsWithPin = context.EnrollAppletParams.Where(e => (e.AuthType == AuthFactorType.ProtectInt || e.AuthType == AuthFactorType.Pin) && !string.IsNullOrWhiteSpace(e.UserPIN)).ToList();
                if ( paramsWithPin.Count > 0)
                {
                    // A new TokenCredentials is keyed by context.PhysicalToken.TokenId, so
                    // PhysicalToken must be set when there are no UserCredentials.
                    tokenCredentials = tokenCredentials ?? new TokenCredentials(context.PhysicalToken.TokenId);
                    foreach (var enrollWizardAppletParamse in paramsWithPin)
                    {
                        var physicalApplet = GetCurrentPhysicalApplet(context, enrollWizardAppletParamse);
                        if (physicalApplet == null)
                        {
                            throw new Exception(string.Format(Messages.TokenWizardContextExtension_AppletNotFound, enrollWizardAppletParamse.AppletGlobalId));
                        }
                        // An existing User credential for the applet is kept: if UserCredentials
                        // already holds one, or two params name the same applet, only the first
                        // PIN is used.
                        if (tokenCredentials.GetAppletCredential(physicalApplet.AppletId, TokenAuthType.User) == null)
                        {
                            var credentials = PinAuthenticator.CreateCredentials(enrollWizardAppletParamse.UserPIN, TokenAuthType.User);
                            tokenCredentials.AddAppletCredential(physicalApplet.AppletId, TokenAuthType.User, credentials);
                        }
                    }
                }
            }
            // The result is an empty array when neither UserCredentials nor any usable PIN param
            // exists; otherwise it is an array of exactly one element.
            if (tokenCredentials == null)
            {
                return new TokenCredentials[] { };
            }
            return new[] { tokenCredentials };
        }

        /// <summary>
        /// Если CryptoToken2 не инициализирована - пропускаем всю логику контекста.
        /// </summary>
        public static bool SkipCryptoToken2NotInitialized(this TokenWizardContext context, ILog logger, EnrollWizardAppletParams enrollAppletParam)
        {
            // GetCurrentApplet throws when the applet list exists but lacks this applet, and the
            // call sits outside the try, so that failure propagates instead of becoming a skip.
            var applet = GetCurrentApplet(context, enrollAppletParam);
            if (applet == null)
            {
                return false;
            }
            // Only an applet whose GlobalId equals this fixed identifier, ignoring case, is
            // checked; every other applet returns false and is not skipped.
            if ("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD".Equals(applet.GlobalId, StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    // True means skip: an applet absent from the physical token returns false,
                    // while not initialized, a null PIN status or an unset user PIN each log a
                    // warning and return true.
                    var physicalApplet = GetCurrentPhysicalApplet(context, enrollAppletParam);
                    if (physicalApplet == null)
                    {
                        return false;
                    }
                    if (!physicalApplet.IsInitialized)
                    {
                        logger.WarnFormat(Messages.TokenWizardContextExtension_Gost2NotInitialized);
                        return true;
                    }
                    var status = physicalApplet.GetUserPinStatus();
                    if (status == null)
                    {
                        string error = Messages.TokenWizardContextExtension_UserPinStatusIsNull;
                        logger.WarnFormat(Messages.TokenWizardContextExtension_Gost2NotInitialized_Format, error);
                        return true;
                    }
                    if (!status.IsSet)
                    {
                        string error = Messages.TokenWizardContextExtension_Gost2NotInitialized_UserPinNotSet;
                        logger.WarnFormat(Messages.TokenWizardContextExtension_Gost2NotInitialized_Format, error);
                        return true;

                    }
                }
                catch (Exception ex)
                {
                    // Any exception while querying the physical applet, including from
                    // GetUserPinStatus, is logged in full and answered with true, so the caller
                    // skips rather than aborts.
                    logger.Error(ex);
                    logger.WarnFormat(Messages.TokenWizardContextExtension_Gost2NotInitialized_Format, ex.Message);
                    return true;
                }
            }    
            return false;
        }

        /// <summary>
        /// Если dorsaRio не инициализирована - пропускаем всю логику контекста.
        /// </summary>
        public static bool SkipDorsarioNotInitialized(this TokenWizardContext context, ILog logger, EnrollWizardAppletParams enrollAppletParam)
        {
            // The steps match SkipCryptoToken2NotInitialized, including the uncaught
            // GetCurrentApplet failure and the same warning messages, but two applet identifiers
            // enable the check.
            var applet = GetCurrentApplet(context, enrollAppletParam);
            if (applet == null)
            {
                return false;
            }
            // Either identifier matching, ignoring case, enables the checks; any other applet
            // returns false.
            if ("60CE6BFD-A1C9-4E34-9371-685829032FEF".Equals(applet.GlobalId, StringComparison.InvariantCultureIgnoreCase) ||
                "8EC14068-2CA0-4F6B-8302-48E5D2E01D0E".Equals(applet.GlobalId, StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    var physicalApplet = GetCurrentPhysicalApplet(context, enrollAppletParam);
                    if (physicalApplet == null)
                    {
                        return false;
                    }
                    if (!physicalApplet.IsInitialized)
                    {
                        logger.WarnFormat(Messages.TokenWizardContextExtension_Gost2NotInitialized);
                        return true;
                    }
                    var status = physicalApplet.GetUserPinStatus();
                    if (status == null)
                    {
                        string error = Messages.TokenWizardContextExtension_UserPinStatusIsNull;
                        logger.WarnFormat(Messages.TokenWizardContextExtension_Gost2NotInitialized_Format, error);
                        return true;
                    }
                    if (!status.IsSet)
                    {
                        string error = Messages.TokenWizardContextExtension_Gost2NotInitialized_UserPinNotSet;
                        logger.WarnFormat(Messages.TokenWizardContextExtension_Gost2NotInitialized_Format, error);
                        return true;

                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    logger.WarnFormat(Messages.TokenWizardContextExtension_Gost2NotInitialized_Format, ex.Message);
                    return true;
                }
            }
            return false;
        }
    }
}
