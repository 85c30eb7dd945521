/*
 * Represents an ASN.1 SEQUENCE of a recipient identifier and an octet-string encrypted key.
 * Instances are either decoded from an encodable or built from the two values, and both paths use
 * the static item table. The identifier is a choice, so Rid returns it as a plain IEncodable
 * rather than a fixed type.
 */
using Aladdin.Logging;
using PostSharp.Aspects;

using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    /// <summary>Идентифицированный получатель с зашифрованным ключом.</summary>
    [Debug]
    [BerConstructed]
    public class RecipientEncryptedKey : Sequence
    {
        // Информация
        private static readonly Item[] info;

        /// <summary>Создает закодированное значение.</summary>
        /// <param name="encodable">Закодированное значение.</param>
        public RecipientEncryptedKey(IEncodable encodable) : base(encodable, info) {}

        /// <summary>Инициализирует информацию.</summary>
        /// <param name="rid">Идентификатор получателя.</param>
        /// <param name="encryptedKey">Зашифрованный ключ.</param>
        public RecipientEncryptedKey(IEncodable rid, OctetString encryptedKey)
            : base(info, new IEncodable[] { rid, encryptedKey }) {}

        /// <summary>Идентификатор получателя.</summary>
        public IEncodable Rid { get { return this[0]; } }

        /// <summary>Зашифрованный ключ.</summary>
        public OctetString EncryptedKey
        {
            // Index 1 is the second entry of the item table, built as an OctetString.
            get { return (OctetString)this[1]; }
        }

        /// <summary>
        /// Fills the shared table before any instance constructor hands it to base.
        /// </summary>
        static RecipientEncryptedKey()
        {
            // The first entry uses a choice creator, so the alternative that is actually decoded
            // determines that element's type.
            info = new Item[]
            {
                new Item(ChoiceCreator<KeyAgreeRecipientIdentifier>.Factory(), TypeUse.Required),
                new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Required)
            };
        }
    }
}
