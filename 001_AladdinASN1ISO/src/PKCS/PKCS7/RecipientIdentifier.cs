/*
 * Represents an ASN.1 CHOICE between an issuer and serial number and a subject key identifier
 * carried as an octet string under context tag [0].
 */
using System;
using Aladdin.Logging;
using PostSharp.Aspects;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    /// <summary>Идентификатор получателя.</summary>
    [Debug]
    [Serializable]
    public class RecipientIdentifier : Choice
    {
        // Информация
        private static readonly Item[] info;

        /// <summary>Инициализирует информацию.</summary>
        public RecipientIdentifier() : base(info) {}

        /// <summary>
        /// Fills the table before the parameterless constructor passes it to base.
        /// </summary>
        static RecipientIdentifier()
        {
            // Only the second alternative carries context tag [0]; the first accepts any tag.
            info = new Item[]
            {
                // IssuerAndSerialNumber
                new Item(ObjectCreator<IssuerSerialNumber>.Factory(), TypeUse.Required, Tag.Any),

                // [0] SubjectKeyIdentifier
                new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Required, Tag.Context(0)),
            };
        }
    }
}
