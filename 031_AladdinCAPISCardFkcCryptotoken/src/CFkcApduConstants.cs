namespace Aladdin.CAPI.SCard.FkcCryptotoken
{
    /// <summary>
    /// Card command bytes and response field sizes for the applet version and serial query.
    /// </summary>
    internal class CFkcApduConstants
    {
        // получение версии апплета и его серийного номера
        public enum TFkcApduBytes : byte
        {
            INS_VERSION_AND_APPLET_SERIAL = 0x0A,
            P1_VERSION_AND_APPLET_SERIAL = 0x10
        }
        // размеры полей возвращаемых данных из версии апплета и его серийного номера
        public enum TFkcApduConstants : uint
        {
            /// <summary>
            /// The response starts with 3 version bytes followed by 8 serial bytes, so the serial
            /// begins at offset 3.
            /// </summary>
            APPLET_VERSION_SIZE = 3,
            APPLET_SERIAL_NUMBER_SIZE = 8
        }
    }
}
