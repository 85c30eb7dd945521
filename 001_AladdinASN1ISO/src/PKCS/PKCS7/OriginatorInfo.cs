/*
 * Represents an ASN.1 sequence holding a certificate set and revocation-information choices,
 * either decoded from an existing encodable or built from the two parts. The static table fixes
 * the elements' order, types and context tags, and the getters read elements back by those
 * positions.
 */
using Aladdin;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS9;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    public class OriginatorInfo : Sequence
    {
        // constructor
        public OriginatorInfo(IEncodable encodable) : base(encodable, info) {}

        // constructor
        public OriginatorInfo(CertificateSet certs, RevocationInfoChoices crls) : 
            base(info, new IEncodable[] { certs, crls }) {}

        // properties
        public CertificateSet     Certs { get { return (CertificateSet)this[0];     } }
        /// <summary>
        /// Both table entries are marked optional and are told apart by context tags 0 and 1.
        /// </summary>
        public RevocationInfoChoices Crls { get { return (RevocationInfoChoices)this[1]; } }

        // fields
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<CertificateSet>.Factory(),        TypeUse.Optional, Tag.Context(0)),
            new Item(ObjectCreator<RevocationInfoChoices>.Factory(), TypeUse.Optional, Tag.Context(1))
        };
    }
}
