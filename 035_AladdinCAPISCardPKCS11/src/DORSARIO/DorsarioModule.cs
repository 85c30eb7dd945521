using System;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI.SCard.PKCS11.DORSARIO
{
    /// <summary>
    /// Модуль PKCS #11 смарт-карт Dorsario (isbc_pkcs11_main.dll).
    /// </summary>
    public class DorsarioModule : Module
    {
        // конструктор
        public DorsarioModule(string path) : base(path) {}

        /// <summary>
        /// Возвращает слот, описание которого совпадает с именем считывателя.
        /// </summary>
        public uint FindReaderSlot(string readerName)
        {
            return GetSlotIdByReaderName(readerName);
        }

        /// <summary>
        /// Определяет форм-фактор устройства. Запрос производителя модуля в исходных текстах
        /// отсутствует, поэтому форм-фактор не определяется.
        /// </summary>
        public FormFactorEnum IdentifyDeviceFormFactor(uint slot)
        {
            throw new NotSupportedException(Localization.Message.E_NOT_SUPPORTED_FOR_APPLET);
        }

        /// <summary>
        /// Определяет тип аплета в слоте. Запрос производителя модуля в исходных текстах
        /// отсутствует, поэтому тип аплета не определяется.
        /// </summary>
        public DorsarioAppletEnum IdentifyAppletType(uint slot)
        {
            throw new NotSupportedException(Localization.Message.E_NOT_SUPPORTED_FOR_APPLET);
        }

        /// <summary>
        /// Возвращает информацию о токене в слоте считывателя.
        /// </summary>
        public TokenInfo GetTokenInfo(string readerName, uint slot)
        {
            return GetTokenInfo(slot);
        }

        /// <summary>
        /// Возвращает данные профиля токена. Запрос производителя модуля в исходных текстах
        /// отсутствует.
        /// </summary>
        public ProfileData GetProfileData(uint slot)
        {
            throw new NotSupportedException(Localization.Message.E_NOT_SUPPORTED_FOR_APPLET);
        }

        /// <summary>
        /// Инициализирует токен с заданным числом попыток ввода PIN. Запрос производителя модуля
        /// в исходных текстах отсутствует.
        /// </summary>
        public void InitTokenEx(uint slot, string soPin, string label, byte soRetryCount, byte userRetryCount)
        {
            throw new NotSupportedException(Localization.Message.E_NOT_SUPPORTED_FOR_APPLET);
        }
    }
}
