/*
 * Reads a reader attribute through PC/SC and returns it as a hex string. An extension method on
 * ICard opens a shared session on the card's reader, calls SCardGetAttrib, and converts only the
 * bytes the call reports as filled.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Aladdin.CAPI.SCard.PCSC;

namespace Aladdin.CAPI.Environment
{
    // Свойства считывателя смарт-карты (атрибуты PC/SC SCARD_ATTR_VENDOR_IFD_*)
    public enum PropIFD : uint
    {
        /// <summary>
        /// The value is passed directly as the PC/SC attribute id.
        /// </summary>
        ID = 0x00010103     // SCARD_ATTR_VENDOR_IFD_SERIAL_NO
    }
}

namespace Aladdin.CAPI.SCard.SF
{
    internal static class CardProperty
    {
        /// <summary>
        /// The native call is bound directly to the Windows PC/SC library.
        /// </summary>
        [DllImport("winscard.dll")]
        private static extern int SCardGetAttrib(UIntPtr hCard, UIntPtr dwAttrId, byte[] pbAttr, ref UIntPtr pcbAttrLen);

        // свойство считывателя смарт-карты (значение атрибута в шестнадцатеричном виде)
        public static string GetProperty(this ICard card, Environment.PropIFD property)
        {
            // The session is shared, so other applications keep access to the card, and it is
            // disposed after the read.
            using (ReaderSession session = ((Reader)card.Reader).CreateSession(ReaderMode.Shared, CardProtocol.T0T1))
            {
                // length goes in as the buffer size and comes back as the number of bytes written;
                // the buffer holds up to 256 bytes.
                byte[] buffer = new byte[256]; UIntPtr length = new UIntPtr((uint)buffer.Length);

                int ret = SCardGetAttrib(new UIntPtr(session.Handle), new UIntPtr((uint)property), buffer, ref length);
                // Any nonzero PC/SC result is raised with the function name and the code.
                if (ret != 0) throw new PCSCException("SCardGetAttrib", ret);

                // Only the returned number of bytes is hex-encoded. Example: a 4-byte attribute 01
                // 02 0A FF gives "01020AFF".
                return new SoapHexBinary(buffer.Take((int)length.ToUInt32()).ToArray()).ToString();
            }
        }
    }
}
