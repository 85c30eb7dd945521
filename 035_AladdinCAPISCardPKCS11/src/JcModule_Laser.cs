using System;
using System.Runtime.InteropServices;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11.Localization;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Класса модуля jaCarta.
    /// </summary>
    public partial class JcModule : Module
    {
        /// <summary>
        /// Расширение для Laser-специфичных функций модуля.
        /// </summary>
        public LaserExt Laser { get; private set; }

        /// <summary>
        /// Расширение для Laser-специфичных функций модуля.
        /// </summary>
        public class LaserExt : AppletModuleExtension
        {
            /// <summary>
            /// Инициализирует новый экземпляр класса JcModule.LaserExt.
            /// </summary>
            /// <param name="module">Родительский класс.</param>
            public LaserExt(JcModule module) : base(module)
            {
            }

            /// <summary>
            /// Делегат для функции JC_PKI_BIO_GetSupported.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pInfo">Указатель на информацию о поддержке биометрии.</param> 
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_PKI_BIO_GetSupported(UInt32 slotID, out JC_PKI_BIO_SUPPORT_INFO pInfo);

            // -------------------------------------------------------------------
            /// <summary>
            /// Возвращает информацию о поддержке биометрии (дактилоскопии).
            /// </summary>
            /// <param name="slot">Идентификатор токена.</param>
            /// <returns>Информация о поддержке биометрии.</returns>
            // -------------------------------------------------------------------
            public JC_PKI_BIO_SUPPORT_INFO GetBioInfo(uint slot)
            {
                UInt32 res = Error.OK;

                // Описатель выходных данных
                var info = new JC_PKI_BIO_SUPPORT_INFO();

                // Загружаем функцию получения информации о биометрии
                var getSupported = Module.LoadFunction<JC_PKI_BIO_GetSupported>();

                // Получаем информацию о биометрии
                res = getSupported(slot, out info);

                if (Error.OK != res)
                    throw new PKCS11Exception(res);

                return info;
            }

            /// <summary>
            /// Делегат для функции JC_PKI_GetChallenge.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pChallange">Указатель на вызов.</param>
            /// <param name="ulChallangeSize">Размер вызова.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_PKI_GetChallenge(UInt32 slotID, IntPtr pChallange, UInt32 ulChallangeSize);

            // -------------------------------------------------------------------
            /// <summary>
            /// Возвращает вызов для аутентификации ответом на вызов.
            /// </summary>
            /// <param name="slot">Идентификатор токена.</param>
            /// <returns>Вызов для аутентификации ответом на вызов.</returns>
            // -------------------------------------------------------------------
            public byte[] GetChallenge(uint slot)
            {
                // This is only allowed on tokens whose model string matches the Description of
                // modelLaser. Other applets get NotSupportedException before the library is
                // touched.
                if (Module.GetTokenInfo(slot).ID.Model != Module.GetEnumDescription(JcAppletEnum.modelLaser))
                    throw new NotSupportedException(Localization.Message.E_NOT_SUPPORTED_FOR_APPLET);

                // Описатель и буфер вызова
                GCHandle hChllange = new GCHandle();
                // The buffer is sized by m_ChallengeSize, which is 8 bytes, and the same size is
                // passed to the native call.
                byte[] challenge = new byte[m_ChallengeSize];
                try
                {
                    // Хэндл для буфера
                    hChllange = GCHandle.Alloc(challenge, GCHandleType.Pinned);
                    var res = Error.OK;

                    // Загружаем функцию получения вызова
                    var GetChallenge = Module.LoadFunction<JC_PKI_GetChallenge>();
                    // Получаем вызов
                    res = GetChallenge(slot, hChllange.AddrOfPinnedObject(), m_ChallengeSize);

                    if (Error.OK != res)
                        throw new PKCS11Exception(res);
                }
                finally
                {
                    // Освобождаем описатели
                    if (hChllange.IsAllocated) hChllange.Free();
                }
                // The challenge is returned only after the handle is freed. The array itself stays
                // valid because only the pin is released.
                return challenge;
            }

            /// <summary>
            /// Делегат функции JC_PKI_UnlockUserPIN.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_PKI_UnlockUserPIN(UInt32 slotID);
             
            // -------------------------------------------------------------------
            /// <summary>
            /// Разблокирование PIN-кода присходит на неограниченное количество
            /// попыток аутентифицирующего устройства.
            /// </summary>
            /// <param name="slot">Идентификатор слота.</param>
            // -------------------------------------------------------------------
            public void UnblockUserPin(uint slot)
            {
                // Unlocking is refused for any model other than Laser before any native call is
                // made.
                if (Module.GetTokenInfo(slot).ID.Model != Module.GetEnumDescription(JcAppletEnum.modelLaser))
                    throw new NotSupportedException(Localization.Message.E_NOT_SUPPORTED_FOR_APPLET);

                // Значение из функции
                var res = Error.OK;

                // Загружаем функцию разблокирования
                var UnlockPIN = Module.LoadFunction<JC_PKI_UnlockUserPIN>();

                // Разблокируем
                res = UnlockPIN(slot);

                if (Error.OK != res)
                    throw new PKCS11Exception(res);
            }

            /// <summary>
            /// Делегат функции JC_PKI_GetPINInfo.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pInfo">Выходная информация о PIN - кодах.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_PKI_GetPINInfo(UInt32 slotID, out JC_PKI_PIN_INFO pInfo);

            // -------------------------------------------------------------------
            /// <summary>
            /// Возвращает информацию о PIN-кодах.
            /// </summary>
            /// <param name="slot">Идентификатор слота.</param>
            /// <returns>Информация о PIN-кодах.</returns>
            // -------------------------------------------------------------------
            public JC_PKI_PIN_INFO GetPinCounters(uint slot)
            {
                // This Laser-only check costs one GetTokenInfo call on every read of the counters.
                if (Module.GetTokenInfo(slot).ID.Model != Module.GetEnumDescription(JcAppletEnum.modelLaser))
                    throw new NotSupportedException(Localization.Message.E_NOT_SUPPORTED_FOR_APPLET);

                // Значение из функции
                var res = Error.OK;

                // Информация о счетчиках PIN - кодов
                var info = new JC_PKI_PIN_INFO();

                // Загружаем функцию получение информации о PIN - кодах
                var getPINInfo = Module.LoadFunction<JC_PKI_GetPINInfo>();

                // Получаем инфо
                res = getPINInfo(slot, out info);

                if (Error.OK != res)
                    throw new PKCS11Exception(res);

                return info;
            }

            /// <summary>
            /// Делегат функции JC_PKI_GetComplexity.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pInfo">Выходная информация о персонализации.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_PKI_GetComplexity(UInt32 slotID, out JC_PKI_PERSONALIZATION_INFO pInfo);

            // -------------------------------------------------------------------
            /// <summary>
            /// Возвращает информацию о персонализации токена.
            /// </summary>
            /// <param name="slot">Идентификатор слота.</param>
            /// <returns>Информация о персонализации.</returns>
            // -------------------------------------------------------------------
            public JC_PKI_PERSONALIZATION_INFO GetComplexity(uint slot)
            {
                // This gets the same model guard as the other Laser functions.
                if (Module.GetTokenInfo(slot).ID.Model != Module.GetEnumDescription(JcAppletEnum.modelLaser))
                    throw new NotSupportedException(Localization.Message.E_NOT_SUPPORTED_FOR_APPLET);

                // Значение из функции
                var res = Error.OK;

                // Информация о персонализации
                var info = new JC_PKI_PERSONALIZATION_INFO();

                // Загружаем функцию получения информации
                var getComplexity = Module.LoadFunction<JC_PKI_GetComplexity>();

                // Получаем инфо
                res = getComplexity(slot, out info);

                if (Error.OK != res)
                    throw new PKCS11Exception(res);

                return info;
            }
        }
    }
}
