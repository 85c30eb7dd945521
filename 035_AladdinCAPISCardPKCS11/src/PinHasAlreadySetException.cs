using System;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// PIN уже установлен (модуль отвечает на повторную установку PIN кодом производителя).
    /// </summary>
    public class PinHasAlreadySetException : Exception
    {
        public PinHasAlreadySetException() : base(Localization.Message.E_PIN_HAS_ALREADY_SET) {}
    }
}
