using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Aladdin.CAPI.PKCS11;
using System.Diagnostics.CodeAnalysis;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Класс модуля jaCarta.
    /// </summary>
    public partial class JcModule : Module
    {
        /// <summary>
        /// Расширение для SF-специфичных функций модуля.
        /// </summary>
        public SfExt SF { get; private set; }

        /// <summary>
        /// Расширение для SF-специфичных функций модуля.
        /// </summary>
        public class SfExt : AppletModuleExtension
        {
            /// <summary>
            /// Код возврата: достигнут конец журнала.
            /// </summary>
            public const UInt32 CKR_LOG_EOF = 0x80000038;
            /// <summary>
            /// Тип токена - администратор.
            /// </summary>
            private const UInt32 JC_F2_TOKEN_TYPE_SO = 1;
            /// <summary>
            /// Тип токена - пользователь.
            /// </summary>
            private const UInt32 JC_F2_TOKEN_TYPE_USER = 2;
            /// <summary>
            /// Значение для объявления значения недоступным.
            /// </summary>
            private const UInt32 CK_UNAVAILABLE_INFORMATION = 0xffffffff;

            /// <summary>
            /// Инициализирует новый экземпляр класса JcModule.SfExt.
            /// </summary>
            /// <param name="parent">Родительский класс.</param>
            public SfExt(JcModule parent) : base(parent)
            {
            }

            #region Делегаты
            /// <summary>
            /// Делегат для функции JC_F2_ReadNSDLog.
            /// </summary>
            /// <param name="hSession">Идентификатор сессии.</param>
            /// <param name="ulStartIndex">Смещение первой записи для чтения(0 - чтение начинается с последней записи).</param>
            /// <param name="pRecords">Указатель на массив записей.</param>
            /// <param name="pulRecordCount">Указатель на количество записей, которые необходимо прочитать или уже прочитанных.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_F2_ReadNSDLog(
                UInt32 hSession,
                UInt32 ulStartIndex,
                IntPtr pRecords,
                out UInt32 pulRecordCount);

            /// <summary>
            /// Делегат для функции JC_F2_ReadSecureLog.
            /// </summary>
            /// <param name="hSession">Идентификатор сессии.</param>
            /// <param name="ulOffset">Смещение данных для чтения.</param>
            /// <param name="pData">Данные.</param>
            /// <param name="pulDataSize">Указатель на размер данных.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_F2_ReadSecureLog(
                UInt32 hSession,
                UInt32 ulOffset,
                IntPtr pData,
                out UInt32 pulDataSize);

            /// <summary>
            /// Делегат для функции JC_F2_ClearLog.
            /// </summary>
            /// <param name="hSession">Сессия с правами администратора.</param>
            /// <param name="logID">Тип журнала.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_F2_ClearLog(
                UInt32 hSession,
                UInt32 logID);

            /// <summary>
            /// Делегат для функции JC_F2_GetDescription.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pTokenType">Получает тип токена.</param>
            /// <param name="pDescription">Получает описание.</param>
            /// <param name="pulDescriptionSize">Получает длину описания.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_F2_GetDescription(
                UInt32 slotID,
                out UInt32 pTokenType,
                UIntPtr pDescription,
                out UInt32 pulDescriptionSize);

            /// <summary>
            /// Делегат для функции JC_F2_GetExtendedInfo.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="pExtendedInfo">Получает информацию о токене.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_F2_GetExtendedInfo(
                UInt32 slotID,
                out JC_F2_EXTENDED_INFO pExtendedInfo);

            /// <summary>
            /// Делегат для функции JC_F2_GetLogSizes.
            /// </summary>
            /// <param name="hSession">Сессия</param>
            /// <param name="pLogSizes">Указатель на размеры журналов.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_F2_GetLogSizes(
            UInt32 hSession,
            out JC_F2_LOG_SIZES pLogSizes);

            /// <summary>
            /// Делегат для функции JC_F2_GetLoggingInfo.
            /// </summary>
            /// <param name="slotID">Идентификатор слота.</param>
            /// <param name="registrationInfo">Указатель на информацию о журналировании.</param>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            private delegate UInt32 JC_F2_GetLoggingInfo(
                UInt32 slotID,
                out JC_F2_LOGGING_INFO registrationInfo);
            #endregion Делегаты

            /// <summary>
            /// Возвращает записи NSD из журнала без защиты целостности.
            /// </summary>
            /// <param name="session">Идентификатор сессии.</param>
            /// <param name="offset">Смещение первой записи для чтения.</param>
            /// <param name="cnt">Количество записей, которые необходимо прочитать.</param>
            /// <returns>Сырые NSD-записи.</returns>
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Освобождается в блоке finally.")]
            public JC_F2_NSD_RECORD[] ReadNsdLog(uint session, uint offset, uint cnt)
            {
                // Room is allocated for cnt records at the marshalled struct size. For example,
                // cnt 10 with a 40-byte record gives 400 bytes.
                var ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(JC_F2_NSD_RECORD)) * (int)cnt);
                try
                {
                    // Загружаем функцию чтения логов NSD
                    var f2ReadNSDLog = Module.LoadFunction<JC_F2_ReadNSDLog>();

                    // Читаем логи NSD
                    var res = f2ReadNSDLog(session, offset, ptr, out cnt);
                    if (Error.OK != res)
                    {
                        // CKR_LOG_EOF with some records read is accepted as a partial result. EOF
                        // with zero records, and any other error, throws.
                        if (((CKR_LOG_EOF == res) && (0 == cnt)) || (CKR_LOG_EOF != res))
                            throw new PKCS11Exception(res);
                    }

                    // cnt now holds the number of records actually read, which the native call
                    // returned through out, not the number requested.
                    return ConvertPtrToStructArray(ptr, cnt);
                }
                finally
                {
                    // The unmanaged buffer is freed after the records have been copied into
                    // managed structs.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                }
            }
            /// <summary>
            /// Конвертирует байтовый представление массива структур в сами структуры.
            /// </summary>
            /// <param name="ptr">Байтовый представление массива структур.</param>
            /// <param name="cnt">Количество структур.</param>
            /// <returns>Массив структур.</returns>
            private JC_F2_NSD_RECORD[] ConvertPtrToStructArray(IntPtr ptr, UInt32 cnt)
            {
                var list = new List<JC_F2_NSD_RECORD>();
                // Preset capacity avoids regrowing the list. The cast assumes cnt fits in an int.
                list.Capacity = (int)cnt;

                // Цикл по записям
                var newPtr = ptr.ToInt64();
                for (int index = 0; index < cnt; index++)
                {
                    list.Add((JC_F2_NSD_RECORD)System.Runtime.InteropServices.Marshal.PtrToStructure(new IntPtr(newPtr), typeof(JC_F2_NSD_RECORD)));
                    // Records are read at fixed strides of the marshalled size. For example, with
                    // 40-byte records the third record starts at ptr+80.
                    newPtr += System.Runtime.InteropServices.Marshal.SizeOf(typeof(JC_F2_NSD_RECORD));
                }

                return list.ToArray();
            }
            /// <summary>
            /// Возвращает секретный журнал.
            /// </summary>
            /// <param name="session">Открытая сессия.</param>
            /// <param name="offset">Смещение.</param>
            /// <param name="size">Размер возвращаемого буфера.</param>
            /// <returns>Секретный журнал.</returns>
            public byte[] ReadSecureLog(uint session, uint offset, uint size)
            {
                GCHandle buffer = new GCHandle();
                // size is also the buffer length in bytes, and the native call overwrites size
                // with the byte count actually written.
                var data = new byte[size];
                try
                {
                    // Хэндл для буфера
                    buffer = GCHandle.Alloc(data, GCHandleType.Pinned);

                    // Загружаем функцию чтения секретного журнала
                    var f2ReadSecureLog = Module.LoadFunction<JC_F2_ReadSecureLog>();

                    // Читаем секретный журнал
                    var res = f2ReadSecureLog(session, offset, buffer.AddrOfPinnedObject(), out size);
                    if (Error.OK != res)
                    {
                        // Only CKR_LOG_EOF counts as success with a shorter result. Any other
                        // error throws.
                        if (CKR_LOG_EOF != res)
                            throw new PKCS11Exception(res);

                        // On EOF the array is trimmed to the bytes actually read. On OK the full
                        // requested size is returned.
                        Array.Resize(ref data, (int)size);
                    }
                }
                finally
                {
                    // Освобождаем описатели
                    if (buffer.IsAllocated) buffer.Free();
                }
                // The array is returned after unpinning. It is managed memory and stays valid.
                return data;
            }

            /// <summary>
            /// Очищает журнал.
            /// </summary>
            /// <param name="session">Сессия с правами администратора.</param>
            /// <param name="logType">Тип журнала.</param>
            public void ClearLog(uint session, SfLogTypeEnum logType)
            {
                // Загружаем функцию очистки журнала
                var f2ClearLog = Module.LoadFunction<JC_F2_ClearLog>();

                // Очищаем журнал
                var res = f2ClearLog(session, (uint)logType);
                // Clearing needs a session with administrator rights, and the library reports a
                // refusal here.
                if (Error.OK != res)
                    throw new PKCS11Exception(res);
            }

            /// <summary>
            /// Возвращает информацию о токене.
            /// </summary>
            /// <param name="slotId">Идентификатор слота.</param>
            public JC_F2_EXTENDED_INFO GetExtInfo(uint slotId)
            {
                var info = new JC_F2_EXTENDED_INFO();

                // Загружаем функцию получения информации о токене
                var f2GetExtInfo = Module.LoadFunction<JC_F2_GetExtendedInfo>();

                // Получаем информацию о токене
                var res = f2GetExtInfo(slotId, out info);
                if (Error.OK != res)
                    throw new PKCS11Exception(res);

                return info;
            }

            /// <summary>
            /// Возвращает тип токена.
            /// </summary>
            /// <param name="slotId">Идентификатор слота.</param>
            public SfTokenTypeEnum GetTokenType(uint slotId)
            {
                var tokenType = SfTokenTypeEnum.NotInitialized;
                var pTokenType = 0u;
                var pulDescriptionSize = 0u;

                // Загружаем функцию получения информации о токене
                var f2GetDescription = Module.LoadFunction<JC_F2_GetDescription>();

                // Получаем информацию о токене
                var res = f2GetDescription(slotId, out pTokenType, UIntPtr.Zero, out pulDescriptionSize);
                if (Error.OK != res)
                    throw new PKCS11Exception(res);

                // The native type codes map as follows: 1 is SO, 2 is User, and 0xFFFFFFFF is
                // NotInitialized. Any other value throws.
                switch (pTokenType)
                {
                    case JC_F2_TOKEN_TYPE_SO: // SO
                        tokenType = SfTokenTypeEnum.SO;
                        break;
                    case JC_F2_TOKEN_TYPE_USER: // USER
                        tokenType = SfTokenTypeEnum.User;
                        break;
                    case CK_UNAVAILABLE_INFORMATION:
                        tokenType = SfTokenTypeEnum.NotInitialized;
                        break;
                    default:
                        // An unknown native value is reported as an invalid enum, not as a PKCS#11
                        // error.
                        throw new System.ComponentModel.InvalidEnumArgumentException(Localization.Message.E_UNEXPECTED_JCPKCS11_PARAMETER_VALUE);
                }

                return tokenType;
            }

            /// <summary>
            /// Возвращает размер журналов.
            /// </summary>
            /// <param name="hSession">Сессия</param>
            public JC_F2_LOG_SIZES GetJournalSizes(UInt32 hSession)
            {
                // Описатель размера журналов
                var sizes = new JC_F2_LOG_SIZES();
                // Загружаем функцию взятия размера журналов
                var getLogSizes = Module.LoadFunction<JC_F2_GetLogSizes>();
                // Получаем размер журналов
                var res = getLogSizes(hSession, out sizes);
                // The native error code is passed through as a PKCS11Exception.
                if (Error.OK != res)
                    throw new PKCS11Exception(res);

                return sizes;
            }

            /// <summary>
            /// Возвращает информацию о журналировании типа токена.
            /// </summary>
            /// <param name="slotId">Номер слота.</param>
            public JC_F2_LOGGING_INFO GetJournalInfo(UInt32 slotId)
            {
                // Описатель информации о журналировании
                var info = new JC_F2_LOGGING_INFO();
                // Загружаем функцию получения информации
                // о журналировании
                var getJournalInfo = Module.LoadFunction<JC_F2_GetLoggingInfo>();
                // Получаем информацию о журналировании
                var res = getJournalInfo(slotId, out info);
                // The native error code is passed through as a PKCS11Exception.
                if (Error.OK != res)
                    throw new PKCS11Exception(res);

                return info;
            }
        }
    }
}
