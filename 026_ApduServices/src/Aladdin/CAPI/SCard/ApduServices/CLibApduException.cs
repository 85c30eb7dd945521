using System;

namespace Aladdin.CAPI.SCard.ApduServices
{
    /// <summary>
    /// card error of an APDU service: the message and the status word
    /// </summary>
    public class CLibApduException : CBaseException
    {
        public CLibApduException(string message, UInt32 code) : base(message, code) { }
    }

    /// <summary>
    /// internal applet identifiers that the applets hand to the services (values as the
    /// callers pass them)
    /// </summary>
    public enum EnumLibApduTAppletId : ushort
    {
    }
}
