using System;

namespace Aladdin.ASN1.ISO.PKIX.AT
{
    ///////////////////////////////////////////////////////////////////////////
    // ClassList ::= BIT STRING {
    //      unmarked       (0),
    //      unclassified   (1),
    //      restricted     (2),
    //      confidential   (3),
    //      secret         (4),
    //      topSecret      (5) }                               // RFC 5755 (4.4.6)
    // Named bit n has the value 1 << n, as in the key usage flags.

    [Flags]
    public enum ClassList : long
    {
        unmarked     = 0x01L,
        unclassified = 0x02L,
        restricted   = 0x04L,
        confidential = 0x08L,
        secret       = 0x10L,
        topSecret    = 0x20L
    }
}
