using System;
using System.Runtime.InteropServices;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11.Localization;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Класс модуля jaCarta.
    /// </summary>
    public partial class JcModule : Module
    {
        /// <summary>
        /// Расширение для Cryptotoken-специфичных функций модуля.
        /// </summary>
        public CryptotokenExt Cryptotoken { get; private set; }

        /// <summary>
        /// Расширение для Cryptotoken-специфичных функций модуля.
        /// </summary>
        public class CryptotokenExt : AppletModuleExtension
        {
            /// <summary>
            /// Инициализирует новый экземпляр класса JcModule.CryptotokenExt.
            /// </summary>
            /// <param name="module">Родительский класс.</param>
            public CryptotokenExt(JcModule module) : base(module)
            {
            }

            /// <summary>
            /// Делегат функции JC_CT1_ReadPinCounters.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pInfo">Выходная информация о PIN-кодах.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_CT1_ReadPinCounters(UInt32 slotID, out JC_CT1_PIN_COUNTERS pInfo);

            // -------------------------------------------------------------------
            /// <summary>
            /// Возвращает информацию о PIN-кодах.
            /// </summary>
            /// <param name="slot">Идентификатор слота.</param>
            /// <returns>Информация о PIN-кодах.</returns>
            // -------------------------------------------------------------------
            public JC_CT1_PIN_COUNTERS GetPinCounters(uint slot)
            {
                // Counters are read only for the model matching the Description of modelGost.
                // Other models throw NotSupportedException.
                if (Module.GetTokenInfo(slot).ID.Model != Module.GetEnumDescription(JcAppletEnum.modelGost))
                    throw new NotSupportedException(Localization.Message.E_NOT_SUPPORTED_FOR_APPLET);

                // Значение из функции
                var res = Error.OK;

                // Информация о счетчиках PIN - кодов
                var info = new JC_CT1_PIN_COUNTERS();

                // Загружаем функцию получение информации о PIN - кодах
                var readPINCounters = Module.LoadFunction<JC_CT1_ReadPinCounters>();

                // Получаем инфо
                res = readPINCounters(slot, out info);
                // The native error code is passed through unchanged.
                if (Error.OK != res)
                    throw new PKCS11Exception(res);

                return info;
            }
        }
    }
}
