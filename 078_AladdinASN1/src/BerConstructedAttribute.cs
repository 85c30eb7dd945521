using System;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // Marks a structure that may come in BER constructed form (decoding
    // accepts BER for every type, so it only documents the structure)

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BerConstructedAttribute : Attribute {}
}
