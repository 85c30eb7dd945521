/*
 * An ASN.1 CHOICE among three alternatives selected by explicit context tags 0 to 2: an
 * EncryptedKey choice, an octet string or a boolean.
 */
using System;

namespace Aladdin.ASN1.ISO.PKIX.PKIP
{
    [Aladdin.Logging.DebugAspect]
    public class PKIArchiveOptions : Choice
    {
        public PKIArchiveOptions() : base(info) {}
        static readonly Item[] info = new Item[] 
        {
            new Item(ChoiceCreator<EncryptedKey>.Factory(),  TypeUse.Explicit, Tag.Context(0)),
            new Item(ObjectCreator<OctetString>.Factory(),   TypeUse.Explicit, Tag.Context(1)),
            new Item(ObjectCreator<Boolean>.Factory(),       TypeUse.Explicit, Tag.Context(2))
        };
    }
}
