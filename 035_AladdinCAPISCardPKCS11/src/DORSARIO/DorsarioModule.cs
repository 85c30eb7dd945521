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
    }
}
