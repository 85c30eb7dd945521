/*
 * Wraps an encoded ASN.1 sequence and reads its elements by position, following the static item
 * table given to the base constructor: a required octet string, then an optional generalized time
 * and an optional other-key attribute.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    /// <summary>Идентификатор ключа.</summary>
    public class RecipientKeyIdentifier : Aladdin.ASN1.Sequence
    {
        /// <summary>Конструктор.</summary>
        public RecipientKeyIdentifier(IEncodable encodable) : base(encodable, info) {}

        /// <summary>Значение.</summary>
        public OctetString SubjectKeyIdentifier
        {
            // Index 0 matches the first, required entry of the item table.
            get { return (OctetString)base[0]; }
        }
        /// <summary>Значение.</summary>
        public GeneralizedTime Date
        {
            // The cast depends on index 1 being the optional time entry in the table.
            get { return (GeneralizedTime)base[1]; }
        }
        /// <summary>Значение.</summary>
        public OtherKeyAttribute Other
        {
            get { return (OtherKeyAttribute)base[2]; }
        }

        /// <summary>Структура.</summary>
		private static readonly Item[] info = new Item[] { 
            new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Explicit),
            new Item(ObjectCreator<GeneralizedTime>.Factory(), TypeUse.Optional),
            new Item(ObjectCreator<OtherKeyAttribute>.Factory(), TypeUse.Optional)
        };
    }
}
