using System;
using System.Runtime.InteropServices;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Класс модуля jaCarta.
    /// </summary>
    public partial class JcModule : Module
    {
        /// <summary>
        /// Расширение для ProJava-специфичных функций модуля.
        /// </summary>
        public ProJavaExt ProJava { get; private set; }

        /// <summary>
        /// Расширение для ProJava-специфичных функций модуля.
        /// </summary>
        public class ProJavaExt : AppletModuleExtension
        {
            /// <summary>
            /// Инициализирует новый экземпляр класса JcModule.ProJavaExt.
            /// </summary>
            /// <param name="module">Родительский класс.</param>
            public ProJavaExt(JcModule module) : base(module)
            {
            }

            #region Делегаты
            /// <summary>
            /// Делегат для функции JC_PJ_InitToken.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pInfo">Информация для форматирования токена.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_PJ_InitToken(
                UInt32 slotID,
                _JC_PJ_INITIALIZATION_INFO pInfo);

            /// <summary>
            /// Делегат для функции JC_PJ_GetCapabilities.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pInfo">Указатель на информацию о поддерживаемых возможностях.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_PJ_GetCapabilities(
                UInt32 slotID,
                out _JC_PJ_CAPABILITIES pInfo);

            /// <summary>
            /// Делегат для функции JC_PJ_GetUserPinPolicy.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pInfo">Указатель на информацию политики качества PIN-кодов.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_PJ_GetUserPinPolicy(
                UInt32 slotID,
                out _JC_PJ_PINPOLICY pInfo);
            #endregion

            /// <summary>
            /// Форматирует токен.
            /// </summary>
            /// <param name="slot">Идентификатор слота.</param>
            /// <param name="info">Информация.</param>
            public void InitTokenEx(uint slot, _JC_PJ_INITIALIZATION_INFO info)
            {
                // The ask-data fields are always cleared, so any value the caller set is dropped
                // before the call. info is a copy, so the caller's struct is not changed.
                info.askData = System.IntPtr.Zero;
                info.askDataLen = 0;

                // Загружаем функцию создания токена
                var initToken = Module.LoadFunction<JC_PJ_InitToken>();

                // The struct is passed by value as the delegate declares. There is no ref, so
                // nothing is written back.
                var res = initToken(slot, info);
                if (Error.OK != res)
                    throw new PKCS11Exception(res);
            }

            /// <summary>
            /// Возвращает информацию о поддерживаемых возможностях.
            /// </summary>
            /// <param name="slot">Слот.</param>
            public _JC_PJ_CAPABILITIES GetCapabilities(uint slot)
            {
                var res = Error.OK;
                var info = new _JC_PJ_CAPABILITIES();

                // Загружаем функцию получения информации о поддерживаемых возможностях
                var GetCapabilities = Module.LoadFunction<JC_PJ_GetCapabilities>();

                // Получаем информацию о поддерживаемых возможностях
                res = GetCapabilities(slot, out info);
                if (Error.OK != res)
                    throw new PKCS11Exception(res);

                return info;
            }

            /// <summary>
            /// Возвращает политику качества PIN-кодов.
            /// </summary>
            /// <param name="slot">Слот.</param>
            public EtPinPolicy GetPinPolicy(uint slot)
            {
                var res = Error.OK;
                var info = new _JC_PJ_PINPOLICY();

                // Загружаем функцию получения информации о политике качества PIN-кодов
                var GetUserPinPolicy = Module.LoadFunction<JC_PJ_GetUserPinPolicy>();

                // Получаем информацию о политике качества PIN-кодов
                res = GetUserPinPolicy(slot, out info);
                if (Error.OK != res)
                    throw new PKCS11Exception(res);

                // The native fields are copied one to one. Any nonzero ComplexityReq turns on
                // MixChars.
                var retValue =
                    new EtPinPolicy
                    {
                        MinPinAge = info.ulMinAge,
                        MaxPinAge = info.ulMaxAge,
                        WarnPeriod = info.ulWarningPeriod,
                        MinPinLen = info.ulMinLen,
                        HistorySize = info.ulHistorySize,
                        MaxRepeated = info.ulMaxConsRepeat,
                        MixChars = info.ComplexityReq != 0 ? true : false
                    };

                // There are two exclusive modes. Without mixing, the per-class restrictions are
                // kept and MixLevel is DONOTCARE. With mixing, the classes are NOT_USED and
                // MixLevel comes from ComplexityReq.
                if (!retValue.MixChars)
                {
                    retValue.UpperCase = (PinPolicyRestrictionType)(int)(info.Uppercase);
                    retValue.LowerCase = (PinPolicyRestrictionType)(int)(info.Lowercase);
                    retValue.Numbers = (PinPolicyRestrictionType)(int)(info.Numerals);
                    retValue.Special = (PinPolicyRestrictionType)(int)(info.SpecChar);
                    retValue.MixLevel = PinPolicyMixLevel.DONOTCARE;
                }
                else
                {
                    retValue.UpperCase = PinPolicyRestrictionType.NOT_USED;
                    retValue.LowerCase = PinPolicyRestrictionType.NOT_USED;
                    retValue.Numbers = PinPolicyRestrictionType.NOT_USED;
                    retValue.Special = PinPolicyRestrictionType.NOT_USED;
                    // The raw ComplexityReq number is cast straight to PinPolicyMixLevel, so the
                    // enum values must match the native codes.
                    retValue.MixLevel = (PinPolicyMixLevel)info.ComplexityReq;
                }

                return retValue;
            }
        }
    }
}
