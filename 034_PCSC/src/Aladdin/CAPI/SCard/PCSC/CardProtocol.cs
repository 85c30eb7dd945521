using System;

namespace Aladdin.CAPI.SCard.PCSC
{
    /// <summary>
    /// Протоколы обмена с картой: значения SCARD_PROTOCOL_* (одинаковы в winscard и pcsc-lite).
    /// </summary>
    [Flags]
    public enum CardProtocol : uint
    {
        T0   = 1,
        T1   = 2,
        T0T1 = T0 | T1,
        Any  = T0 | T1
    }
}
