/*
 * Decodes one settings byte of a container template into a journal size in bytes and an overflow
 * flag; ContainerTemplate builds one instance for each of its three journals.
 */
using System;
using MelmeLin.Common.Exceptions;

namespace MelmeLin.CAPI.Adapter.KeyContainer
{
    /// <summary>
    /// Настройки журнала.
    /// </summary>
    public class JournalSettings
    {
        internal JournalSettings(byte settings)
        {
            // Only a low nibble of exactly 1 sets the flag, so low-nibble values 0x02 to 0x0F
            // leave it false.
            BlockHidDriveAfterOverflow = ((settings & 0x0F) == 0x01);

            // The high nibble selects the size: for example, 0x21 gives (0x20 >> 4) = 2, so the
            // size is 900 * 1024 = 921600 bytes and, since the low nibble is 1, blocking is on.
            switch((settings & 0xF0) >> 4)
            {
                case 0x00:
                    JournalSize = (100 * 1024);
                    break;

                case 0x01:
                    JournalSize = (300 * 1024);
                    break;

                case 0x02:
                    JournalSize = (900 * 1024);
                    break;

                case 0x03:
                    JournalSize = (1800 * 1024);
                    break;

                // A high nibble from 4 to 15 rejects the whole container, which makes the
                // enclosing ContainerTemplate constructor fail.
                default:
                    throw new CAPIAdapterExceptionExt(CAPIAdapterExceptionExt.E_EAP_CAPI_BAD_CONTAINER);
            }
        }

        /// <summary>
        /// Блокировать HID-раздел при переполнении журнала.
        /// </summary>
        public Boolean BlockHidDriveAfterOverflow { get; private set; }

        /// <summary>
        /// Размер журнала в байтах.
        /// </summary>
        public UInt32 JournalSize { get; private set; }
    }
}
