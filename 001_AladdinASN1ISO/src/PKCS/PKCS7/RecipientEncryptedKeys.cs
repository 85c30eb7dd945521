using System;
using Aladdin.Logging;
using PostSharp.Aspects;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    /// <summary>Идентифицированные получатели с зашифрованными ключами.</summary>
    [Debug]
    [BerConstructed]
    public class RecipientEncryptedKeys : Sequence<RecipientEncryptedKey>
    {
        /// <summary>Создает закодированное значение.</summary>
        /// <param name="encodable">Закодированное значение.</param>
        public RecipientEncryptedKeys(IEncodable encodable)
            : base(encodable) {}

        /// <summary>Создает идентифицированные получатели.</summary>
        public RecipientEncryptedKeys(params RecipientEncryptedKey[] values)
            : base(values) {}

        /// <summary>Возвращает идентифицированный получатель с зашифрованным ключом по
        /// его серийному номеру. Если идентифицированный получатель с зашифрованным
        /// ключом по заданному идентификатору не найден, возвращается значение null.
        /// </summary>
        [Debug]
        public RecipientEncryptedKey this[IssuerSerialNumber value]
        {
            get
            {
                foreach (RecipientEncryptedKey key in this)
                {
                    // An issuer-and-serial identifier is encoded as a universal SEQUENCE, so
                    // entries with any other tag are skipped before comparing.
                    if (key.Rid.Tag != Tag.Sequence) continue;
                    // The first matching entry is returned, so duplicates after it are never
                    // reached.
                    if (value.Equals(key.Rid)) return key;
                }
                // When nothing matches, including an empty list, null is returned.
                return null;
            }
        }

        /// <summary>Возвращает идентифицированный получатель с зашифрованным ключом
        /// по его идентификатору субъекта. Если идентифицированный получатель с
        /// зашифрованным ключом по данному идентификатору не найден, возвращается
        /// null.</summary>
        [Debug]
        public RecipientEncryptedKey this[OctetString value]
        {
            get
            {
                foreach (RecipientEncryptedKey key in this)
                {
                    // The key identifier form carries context tag [0], and only those entries are
                    // decoded as RecipientKeyIdentifier.
                    if (key.Rid.Tag != Tag.Context(0)) continue;
                    RecipientKeyIdentifier rki = new RecipientKeyIdentifier(key.Rid);
                    // Only the subject key identifier is compared; any other fields inside the
                    // wrapper are ignored, and the first match wins.
                    if (value.Equals(rki.SubjectKeyIdentifier)) return key;
                }
                // When no entry matches, or the list is empty, null is returned instead of
                // throwing.
                return null;
            }
        }
    }
}
