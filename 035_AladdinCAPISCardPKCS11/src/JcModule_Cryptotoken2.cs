using System;
using System.Text;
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
        /// Расширение для Cryptotoken2-специфичных функций модуля.
        /// </summary>
        public Cryptotoken2Ext Cryptotoken2 { get; private set; }

        /// <summary>
        /// Расширение для Cryptotoken2-специфичных функций модуля.
        /// </summary>
        public class Cryptotoken2Ext : AppletModuleExtension
        {
            /// <summary>
            /// Инициализирует новый экземпляр класса JcModule.Cryptotoken2Ext.
            /// </summary>
            /// <param name="parent">Родительский класс.</param>
            public Cryptotoken2Ext(JcModule parent) : base(parent)
            {
            }

            // -------------------------------------------------------------------
            /// <summary>
            /// Функция используется для встраивания PIN-кода формирования
            /// ЭП в токен.
            /// </summary>
            /// <param name="uSlotID">Идентификатор слота.</param>
            /// <param name="strPin">PIN-код формирования ЭП.</param>
            // -------------------------------------------------------------------
            public void SetSignaturePIN(uint uSlotID, string strPin)
            {
                // A default GCHandle is not allocated, so the finally block can tell whether Alloc
                // was ever reached.
                GCHandle hPin= new GCHandle();
                try
                {
                    // Конвертируем PIN-код в массив байтов
                    byte[] bufferPin = Encoding.UTF8.GetBytes(strPin);

                    // Получаем указатель на PIN-код
                    hPin = GCHandle.Alloc(bufferPin, GCHandleType.Pinned);
                    // The buffer stays pinned until finally, so the native call sees a fixed
                    // address. The length is passed in bytes, not characters.
                    var pPin = hPin.AddrOfPinnedObject();

                    // Загружаем функцию встраивания PIN-кода
                    var CtSetSignaturePin = Module.LoadFunction<JC_KT2_SetSignaturePIN>();

                    // Встраиваем PIN-код
                    var res = CtSetSignaturePin(uSlotID, pPin, (uint)bufferPin.Length);
                    if (Error.OK != res)
                        throw new PKCS11Exception(res);
                }
                finally
                {
                    // Освобождаем описатели
                    if (hPin.IsAllocated) hPin.Free();
                }
            }

            // -------------------------------------------------------------------
            /// <summary>
            /// Функция используется для изменения PIN-кода формирования ЭП.
            /// </summary>
            /// <param name="uSlotID">Слот, на котором выполняется смена PIN-кода формирования ЭП.</param>
            /// <param name="strOldPin">Старый (действующий) PIN-код формирования ЭП.</param>
            /// <param name="strNewPin">Новый PIN-код формирования ЭП.</param>
            // -------------------------------------------------------------------
            public void ChangeSignaturePIN(uint uSlotID, string strOldPin, string strNewPin)
            {
                // Both handles start unallocated, so either one can fail without leaking the
                // other.
                GCHandle hOldPIN = new GCHandle();
                GCHandle hNewPIN = new GCHandle();
                try
                {
                    // Конвертируем пароли в массив
                    byte[] bufferOldPIN = Encoding.UTF8.GetBytes(strOldPin);
                    // Получаем указатель на пароли
                    hOldPIN = GCHandle.Alloc(bufferOldPIN, GCHandleType.Pinned);
                    var pOldPIN = hOldPIN.AddrOfPinnedObject();
                    // Конвертируем пароли в массив
                    byte[] bufferNewPIN = Encoding.UTF8.GetBytes(strNewPin);
                    // Получаем указатель на пароли
                    hNewPIN = GCHandle.Alloc(bufferNewPIN, GCHandleType.Pinned);
                    // Each PIN is passed with its own UTF-8 byte length, not its string length. A
                    // non-ASCII PIN is longer in bytes than in characters.
                    var pNewPIN = hNewPIN.AddrOfPinnedObject();

                    // Загружаем функцию смены PIN-кода
                    var CtChangeSignaturePin = Module.LoadFunction<JC_KT2_ChangeSignaturePIN>();

                    // Меняем PIN-код
                    var res = CtChangeSignaturePin(uSlotID, pOldPIN, (uint)bufferOldPIN.Length, pNewPIN, (uint)bufferNewPIN.Length);
                    if (Error.OK != res)
                        throw new PKCS11Exception(res);
                }
                finally
                {
                    // Освобождаем описатели
                    if (hOldPIN.IsAllocated) hOldPIN.Free();
                    // The new PIN handle is freed even when allocating it or the native call
                    // threw.
                    if (hNewPIN.IsAllocated) hNewPIN.Free();
                }
            }

            // -------------------------------------------------------------------
            /// <summary>
            /// Функция используется для встраивания PUK-кода в токен.
            /// </summary>
            /// <param name="uSlotID">Идентификатор слота.</param>
            /// <param name="strPuk">PUK-код.</param>
            // -------------------------------------------------------------------
            public void SetPUK(uint uSlotID, string strPuk)
            {
                GCHandle hPuk = new GCHandle();
                try
                {
                    // Конвертируем PUK-код в массив байтов
                    byte[] bufferPuk = Encoding.UTF8.GetBytes(strPuk);
                    // Получаем указатель на PUK-код
                    hPuk = GCHandle.Alloc(bufferPuk, GCHandleType.Pinned);
                    // As with the PIN, the PUK is sent as UTF-8 bytes with their byte count, and
                    // no terminator is added.
                    var pPuk = hPuk.AddrOfPinnedObject();

                    // Загружаем функцию встраивания PUK-кода в токен
                    var CtSetPUK = Module.LoadFunction<JC_KT2_SetPUK>();

                    // Встраиваем PUK-код
                    var res = CtSetPUK(uSlotID, pPuk, (uint)bufferPuk.Length);

                    if (Error.OK != res)
                        throw new PKCS11Exception(res);
                }
                finally
                {
                    // Освобождаем описатели
                    if (hPuk.IsAllocated) hPuk.Free();
                }
            }
            // -------------------------------------------------------------------
            /// <summary>
            /// Функция используется для настройки политики качества и управления ресурсом
            /// пользовательских PIN-кодов для конкретного владельца токена.
            /// </summary>
            /// <param name="uSlotID">Идентификатор слота.</param>
            /// <param name="pinType">Тип PIN-кода.</param>
            /// <param name="pPinPolicy">Указатель на содержимое политики качества PIN-кода.</param>
            // -------------------------------------------------------------------
            public void SetPinPolicy(uint uSlotID, CT2PinTypeEnum pinType, JC_KT2_PIN_POLICY pPinPolicy)
            {
                // Загружаем функцию изменения политики
                var SetPolicy = Module.LoadFunction<JC_KT2_SetPINPolicy>();

                // Изменяем политику
                var res = SetPolicy(uSlotID, (uint)pinType, ref pPinPolicy);

                // The policy struct is passed by ref. Changes the native side makes to it are not
                // returned to the caller.
                if (Error.OK != res)
                    throw new PKCS11Exception(res);
            }

            /// <summary>
            /// Возвращает информацию об устройстве.
            /// </summary>
            /// <param name="slotId">Идентификатор слота.</param>
            public JC_KT2_EXTENDED_INFO GetExtInfo(uint slotId)
            {
                JC_KT2_EXTENDED_INFO info = new JC_KT2_EXTENDED_INFO();

                var readExtInfo =
                    Module.LoadFunction<JC_KT2_ReadExtInfo>();

                // Any non-OK result is thrown as a PKCS11Exception, so the default info is never
                // returned on failure.
                uint result = readExtInfo(slotId, out info);
                if (Error.OK != result)
                    throw new PKCS11Exception(result);

                return info;
            }

            /// <summary>
            /// Делегат для функции JC_KT2_SetSignaturePIN.
            /// </summary>
            /// <param name="uSlotID">Идентификатор слота.</param>
            /// <param name="pPin">PIN-код формирования ЭП.</param>
            /// <param name="ulPinSize">Длина PIN-кода формирования ЭП.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_KT2_SetSignaturePIN(UInt32 uSlotID, IntPtr pPin, UInt32 ulPinSize);
            /// <summary>
            /// Делегат для функции JC_KT2_ChangeSignaturePIN.
            /// </summary>
            /// <param name="uSlotID">Слот, на котором выполняется смена PIN-кода формирования ЭП.</param>
            /// <param name="pOldPin">Старый (действующий) PIN-код формирования ЭП.</param>
            /// <param name="ulOldPinSize">Длина старого (действующего) PIN-кода формирования ЭП.</param>
            /// <param name="pNewPin">Новый PIN-код формирования ЭП.</param>
            /// <param name="ulNewPinSize">Длина нового PIN-кода формирования ЭП.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_KT2_ChangeSignaturePIN(UInt32 uSlotID, IntPtr pOldPin, UInt32 ulOldPinSize, IntPtr pNewPin, UInt32 ulNewPinSize);
            /// <summary>
            /// Делегат для функции JC_KT2_SetPUK.
            /// </summary>
            /// <param name="uSlotID">Идентификатор слота.</param>
            /// <param name="pPuk">Указатель на PUK-код.</param>
            /// <param name="ulPukSize">Длина PUK-код.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_KT2_SetPUK(UInt32 uSlotID, IntPtr pPuk, UInt32 ulPukSize);
            /// <summary>
            /// Делегат для функции JC_KT2_SetPINPolicy.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pinType">Тип PIN-кода.</param>
            /// <param name="pPinPolicy">Указатель на содержимое политики качества PIN-кода.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_KT2_SetPINPolicy(UInt32 slotID, UInt32 pinType, ref JC_KT2_PIN_POLICY pPinPolicy);
            /// <summary>
            /// Делегат для функции JC_KT2_ReadExtInfo.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pInfo">Указатель на информацию о токене.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_KT2_ReadExtInfo(UInt32 slotID, out JC_KT2_EXTENDED_INFO pInfo);
        }
    }
}
