using System;
using System.Text;
using System.Runtime.InteropServices;
using Aladdin.CAPI.PKCS11;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Aladdin.CAPI.SCard.PKCS11.Localization;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Class for shared applets.
    /// </summary>
    public partial class JcModule : Module
    {
        /// <summary>
        /// Базовый класс расширения модуля.
        /// </summary>
        public class AppletModuleExtension
        {
            /// <summary>
            /// Родительский модуль.
            /// </summary>
            protected JcModule Module { get; private set; }

            /// <summary>
            /// Инициализирует новый экземпляр класса JcModule.AppletModuleExtension.
            /// </summary>
            /// <param name="module">Родительский класса.</param>
            public AppletModuleExtension(JcModule module)
            {
                // The parent is fixed at construction and used for every LoadFunction and
                // GetTokenInfo call.
                Module = module;
            }
        }

        /// <summary>
        /// Делегат функции JC_GetReaderProperties.
        /// </summary>
        /// <param name="pReaderName">Имя устройства.</param>
        /// <param name="ulReaderNameSize">Размер имени устройства.</param>
        /// <param name="pProperties">Структура информации о токене.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate UInt32 JC_GetReaderProperties(IntPtr pReaderName,
            UInt32 ulReaderNameSize,
            out JC_TOKEN_PROPERTIES pProperties);

        // -------------------------------------------------------------------
        /// <summary>
        /// Возвращает свойства токена.
        /// </summary>
        /// <param name="readerName">Имя устройства.</param>
        /// <returns>Свойства токена jaCarta.</returns>
        // -------------------------------------------------------------------
        public JC_TOKEN_PROPERTIES GetReaderProperties(string readerName)
        {
            // Массив байтов информации о токене
            var lpAttr = new byte[64];
            // Массив байтов информации о адресе aJaCarta
            var lpJaCartaTags = new byte[32];
            // Массив байтов информации о серийном номере
            var lpSerialNumber = new byte[64];
            // Массив байтов информации об апплетах
            var lpApplets = new byte[16];
            // Имя считывателя в байтах
            var name = Encoding.UTF8.GetBytes(readerName);

            // All handles start unallocated, so the finally block frees only the ones that were
            // pinned before any failure.
            GCHandle hRN = new GCHandle(); // Handle название устройства
            GCHandle hA = new GCHandle(); // Handle для Атрибутов токена
            GCHandle hJCT = new GCHandle(); // Handle для адреса jaCarta
            GCHandle hSN = new GCHandle();  // Handle для серийного номера
            GCHandle hApplets = new GCHandle(); // Handle для апплетов

            // Значение из функции
            var res = Error.OK;

            // This instance is replaced below. It is returned as default only if no exception
            // occurs, which cannot happen without the call.
            var properties = new JC_TOKEN_PROPERTIES();

            try
            {
                hRN = GCHandle.Alloc(name, GCHandleType.Pinned);
                hA = GCHandle.Alloc(lpAttr, GCHandleType.Pinned);
                hJCT = GCHandle.Alloc(lpJaCartaTags, GCHandleType.Pinned);
                hSN = GCHandle.Alloc(lpSerialNumber, GCHandleType.Pinned);
                hApplets = GCHandle.Alloc(lpApplets, GCHandleType.Pinned);

                res = Error.OK;

                // Создаем структуру информации об устройстве
                properties = new JC_TOKEN_PROPERTIES()
                {
                    pAttr = hA.AddrOfPinnedObject(),
                    AttrSize = (UInt32)lpAttr.Length,
                    pJaCartaTag = hJCT.AddrOfPinnedObject(),
                    JaCartaTagSize = (UInt32)lpJaCartaTags.Length,
                    pSerialNumber = hSN.AddrOfPinnedObject(),
                    SerialNumberSize = (UInt32)lpSerialNumber.Length,
                    pApplets = hApplets.AddrOfPinnedObject(),
                    AppletCount = 4
                };

                // Получаем функцию информации об считывателе
                var info = LoadFunction<JC_GetReaderProperties>();

                // Загружем описатель устройства
                res = info(hRN.AddrOfPinnedObject(),
                    (UInt32)readerName.Length,
                    out properties);

                // Отлавливаем не определенный код
                if (res != Error.OK)
                    throw new PKCS11Exception(res);
            }
            finally
            {
                if (hRN.IsAllocated) hRN.Free();
                if (hA.IsAllocated) hA.Free();
                if (hJCT.IsAllocated) hJCT.Free();
                if (hSN.IsAllocated) hSN.Free();
                if (hApplets.IsAllocated) hApplets.Free();
            }

            // The returned pointers point into buffers that are no longer pinned, so the struct's
            // pointer fields should not be dereferenced later.
            return properties;
        }

        /// <summary>
        /// Делегат функции JC_GetReaderPropertiesEx.
        /// </summary>
        /// <param name="pReaderName">Имя устройства.</param>
        /// <param name="ulReaderNameSize">Размер имени устройства.</param>
        /// <param name="pProperties">Структура информации о токене.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate UInt32 JC_GetReaderPropertiesEx(IntPtr pReaderName,
            UInt32 ulReaderNameSize,
            out JC_TOKEN_PROPERTIES_EX pProperties);

        // -------------------------------------------------------------------
        /// <summary>
        /// Возвращает расширенные свойства токена.
        /// </summary>
        /// <param name="readerName">Имя устройства.</param>
        /// <returns>Расширенные свойства токена jaCarta.</returns>
        // -------------------------------------------------------------------
        public JC_TOKEN_PROPERTIES_EX GetReaderPropertiesEx(string readerName)
        {
            // Массив байтов информации о токене
            var lpAttr = new byte[64];
            // Массив байтов информации о адресе aJaCarta
            var lpJaCartaTags = new byte[32];
            // Массив байтов информации о серийном номере
            var lpSerialNumber = new byte[64];
            // Массив байтов информации об апплетах
            var lpApplets = new byte[16];
            // Имя считывателя в байтах
            var name = Encoding.UTF8.GetBytes(readerName);

            GCHandle hRN = new GCHandle(); // Handle название устройства
            GCHandle hA = new GCHandle(); // Handle для Атрибутов токена
            GCHandle hJCT = new GCHandle(); // Handle для адреса jaCarta
            GCHandle hSN = new GCHandle();  // Handle для серийного номера
            GCHandle hApplets = new GCHandle(); // Handle для апплетов

            // Значение из функции
            var res = Error.OK;

            // This works the same as GetReaderProperties, with the basic properties nested inside
            // the extended struct.
            var properties = new JC_TOKEN_PROPERTIES_EX();

            try
            {
                hRN = GCHandle.Alloc(name, GCHandleType.Pinned);
                hA = GCHandle.Alloc(lpAttr, GCHandleType.Pinned);
                hJCT = GCHandle.Alloc(lpJaCartaTags, GCHandleType.Pinned);
                hSN = GCHandle.Alloc(lpSerialNumber, GCHandleType.Pinned);
                hApplets = GCHandle.Alloc(lpApplets, GCHandleType.Pinned);

                res = Error.OK;

                // Создаем структуру информации об устройстве
                properties = new JC_TOKEN_PROPERTIES_EX()
                {
                    Properties = new JC_TOKEN_PROPERTIES()
                    {
                        pAttr = hA.AddrOfPinnedObject(),
                        AttrSize = (UInt32)lpAttr.Length,
                        pJaCartaTag = hJCT.AddrOfPinnedObject(),
                        JaCartaTagSize = (UInt32)lpJaCartaTags.Length,
                        pSerialNumber = hSN.AddrOfPinnedObject(),
                        SerialNumberSize = (UInt32)lpSerialNumber.Length,
                        pApplets = hApplets.AddrOfPinnedObject(),
                        AppletCount = 4
                    }
                };

                // Получаем функцию информации об считывателе
                var info = LoadFunction<JC_GetReaderPropertiesEx>();

                // Загружем описатель устройства
                res = info(hRN.AddrOfPinnedObject(),
                    (UInt32)readerName.Length,
                    out properties);

                // Отлавливаем не определенный код
                if (res != Error.OK)
                    throw new PKCS11Exception(res);
            }
            finally
            {
                if (hRN.IsAllocated) hRN.Free();
                if (hA.IsAllocated) hA.Free();
                if (hJCT.IsAllocated) hJCT.Free();
                if (hSN.IsAllocated) hSN.Free();
                if (hApplets.IsAllocated) hApplets.Free();
            }

            // The embedded pointers refer to buffers that were unpinned in finally.
            return properties;
        }

        /// <summary>
        /// Делегат функции JC_JCR_GetReaderProperties.
        /// </summary>
        /// <param name="pReaderName">Имя считывателя.</param>
        /// <param name="ulReaderNameSize">Размер имени считывателя.</param>
        /// <param name="pProperties">Получает свойства.</param>
        /// <param name="pAttached">Получает информацию о подключении считывателя.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate UInt32 JC_JCR_GetReaderProperties(
            IntPtr pReaderName,
            UInt32 ulReaderNameSize,
            out JC_JCR_READER_PROPERTIES pProperties,
            out Boolean pAttached);

        // -------------------------------------------------------------------
        /// <summary>
        /// Возвращает информацию о считывателе в режиме совместимости.
        /// </summary>
        /// <param name="readerName">Имя считывателя.</param>
        /// <returns>Информация о считывателе в режиме совместимости.</returns>
        // -------------------------------------------------------------------
        public JC_JCR_READER_PROPERTIES GetJcrReaderProperties(string readerName)
        {
            // Имя считывателя в байтах
            var name = Encoding.UTF8.GetBytes(readerName);

            GCHandle hRN = new GCHandle(); // Handle название устройства

            // Значение из функции
            var res = Error.OK;
            // информация о считывателе
            JC_JCR_READER_PROPERTIES properties;
            // Подключен ли считыватель
            var pAttached = false;

            try
            {
                hRN = GCHandle.Alloc(name, GCHandleType.Pinned);
                res = Error.OK;

                // Получаем функцию информации об считывателе
                var info = LoadFunction<JC_JCR_GetReaderProperties>();

                // Загружаем описатель устройства
                res = info(hRN.AddrOfPinnedObject(),
                    (UInt32)readerName.Length,
                    out properties,
                    out pAttached);

                // Отлавливаем не определенный код
                if (res != Error.OK)
                    throw new PKCS11Exception(res);
            }
            finally
            {
                if (hRN.IsAllocated) hRN.Free();
            }

            return properties;
        }

        // -------------------------------------------------------------------
        /// <summary>
        /// Функция используется для аутентификации резервного администратора,
        /// основанной на разделяемом секрете.
        /// </summary>
        /// <param name="response">Ответ на вызов.</param>
        /// <param name="session">Идентификатор сессии.</param>
        // -------------------------------------------------------------------
        public void ChallRespAuth(byte[] response, uint session)
        {
            // Аутентификация ответом на вызов
            Login(session, CKU_SO_RESPONSE, response);
        }

        /// <summary>
        /// Делегат функции JC_SetLabel.
        /// </summary>
        /// <param name="slotID">Идентификатор слота.</param>
        /// <param name="pLabel">Указатель на метку.</param>
        /// <param name="ulLabelSize">Длина метки.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate UInt32 JC_SetLabel(UInt32 slotID, IntPtr pLabel, UInt32 ulLabelSize);
        // -------------------------------------------------------------------
        /// <summary>
        /// Публичная функция SetLabel для 
        /// установки метки на устройстве.
        /// </summary>
        /// <param name="slot">Идентификатор слота.</param>
        /// <param name="label">Устанавливаемая метка.</param>
        // -------------------------------------------------------------------
        public void SetLabel(uint slot, byte[] label)
        {
            // A null label makes Alloc throw, and the finally block sees an unallocated handle.
            GCHandle hLabel = new GCHandle();
            try
            {
                // Получаем указатель на метку
                hLabel = GCHandle.Alloc(label, GCHandleType.Pinned);

                // Загружаем функцию ввода метки
                var SetLab = LoadFunction<JC_SetLabel>();

                // Вводим метку
                var res = SetLab(slot, hLabel.AddrOfPinnedObject(), (uint)label.Length);

                if (Error.OK != res)
                    throw new PKCS11Exception(res);

            }
            finally
            {
                // Освобождаем описатели
                if (hLabel.IsAllocated) hLabel.Free();
            }
        }

        // -------------------------------------------------------------------
        /// <summary>
        /// Функция SetLabel для установки метки на устройстве.
        /// </summary>
        /// <param name="slot">Идентификатор слота.</param>
        /// <param name="label">Устанавливаемая метка.</param>
        // -------------------------------------------------------------------
        public void SetLabel(uint slot, string label)
        {
            // The string is encoded as UTF-8, so the length sent to the library is the byte count.
            SetLabel(slot, Encoding.UTF8.GetBytes(label));
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Поиск слота с моделью апплета.
        /// </summary>
        /// <param name="readerName">Имя считывателя.</param>
        /// <param name="appletId">Идентификатор апплета.</param>
        /// <returns>Слот.</returns>
        // ---------------------------------------------------------------------
        public uint FindModelSlot(string readerName, JcAppletEnum appletId)
        {
            uint retValue;

            try
            {
                // The lookup uses the slot cache, not the library, and the applet enum value is
                // passed as uint.
                retValue = SlotCacheSingleton.Instance.FindSlotInCache(SlotCacheTypeEnum.JC_MODULE,
                    readerName, (uint)appletId);
            }
            catch(ObjectNotFoundException ex)
            {
                // The cache's not-found error is rethrown with a localized message, and the
                // original is kept as the inner exception.
                throw new ObjectNotFoundException(Localization.Message.E_COULD_NOT_FIND_SLOT, ex);
            }

            return retValue;
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Проверяет, существует ли слот с моделью апплета.
        /// </summary>
        /// <param name="readerName">Имя считывателя.</param>
        /// <param name="appletId">Идентификатор апплета.</param>
        /// <returns>Состояние верно.</returns>
        // ---------------------------------------------------------------------
        public bool SlotExists(string readerName, JcAppletEnum appletId)
        {
            try
            {
                // Only ObjectNotFoundException means the slot is absent. Any other failure
                // propagates.
                FindModelSlot(readerName, appletId);
                return true;
            }
            catch(ObjectNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Возвращает строковое описание идентификатора апплета.
        /// </summary>
        /// <param name="value">Значение идентификатора апплета.</param>
        internal string GetEnumDescription(Enum value)
        {
            // This uses the enum member's name, so a value that is not a defined member yields a
            // null field, and GetCustomAttributes then throws.
            var fi = value.GetType().GetField(value.ToString());

            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(
                typeof(DescriptionAttribute), false);

            // The first DescriptionAttribute is preferred. Without one, the member name is used,
            // and this is what the model checks compare against.
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
    }
}
