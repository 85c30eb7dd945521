using System;
using System.Windows.Forms;
using MelmeLin.Common.Tokens;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Common.UI
{
    /// <summary>
    /// Действия диалогов PIN-кодов над апплетом токена (клиент 067, обработчики команд 069):
    /// выполняются внутри диалога (его обратным вызовом), ошибка токена оставляет диалог открытым.
    /// </summary>
    public static class DialogActions
    {
        /// <summary>
        /// Смена PIN-кода пользователя: сессия пользователя по текущему PIN-коду, затем новый PIN-код.
        /// </summary>
        public static void ChangeUserPinAction(Form dialog, string tokenId, ITokenApplet applet, [TraceSecret] string currentPin, [TraceSecret] string newPin, Func<ITokenService> getTokenService)
        {
            var tokenService = getTokenService();
            using (var session = tokenService.OpenUserSession(tokenId, applet.AppletId, currentPin))
            {
                tokenService.ChangeUserPin(session, newPin);
            }
        }

        /// <summary>
        /// Установка или смена PIN-кода ЭП. currentPins: PIN-код пользователя и, при смене, текущий
        /// PIN-код ЭП.
        /// </summary>
        public static void SetOrChangeDsPinAction(Form dialog, string tokenId, ITokenApplet applet, [TraceSecret] string[] currentPins, [TraceSecret] string newPin, Func<ITokenService> getTokenService)
        {
            var tokenService = (ITokenService2)getTokenService();
            if (currentPins.Length > 1)
            {
                using (var session = tokenService.OpenDigitalSignSession(tokenId, applet.AppletId, currentPins[0], currentPins[1]))
                {
                    tokenService.ChangePin(session, TokenAuthType.DSPIN, newPin);
                }
            }
            else
            {
                using (var session = tokenService.OpenUserSession(tokenId, applet.AppletId, currentPins[0]))
                {
                    tokenService.SetPin(session, TokenAuthType.DSPIN, newPin);
                }
            }
        }

        /// <summary>
        /// Разблокировка по PUK-коду: вход по PUK-коду сбрасывает счетчик попыток PIN-кода.
        /// </summary>
        public static void UnlockByPukAction(Form dialog, string tokenId, ITokenApplet applet, [TraceSecret] string puk, Func<ITokenService> getTokenService, out bool allPinsReset, out bool pinReset)
        {
            var tokenService = (ITokenService2)getTokenService();
            using (tokenService.OpenSession(tokenId, applet.AppletId, TokenAuthType.PUK, puk))
            {
            }
            allPinsReset = false;
            pinReset = true;
        }
    }
}
