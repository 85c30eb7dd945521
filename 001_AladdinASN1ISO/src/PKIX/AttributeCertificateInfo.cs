/*
 * Decodes attribute certificate information as a nine-element sequence whose rules are built once
 * in a static table. The constructor lets the base Sequence decode the encodable with those rules.
 * It then throws InvalidDataException unless the issuer element carries context tag 0. The
 * properties cast each element by its fixed index.
 */
using System;
using System.IO;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKIX.PE;

using Aladdin.Logging;

///////////////////////////////////////////////////////////////////////////
namespace Aladdin.ASN1.ISO.PKIX
{
    // RFC 5755 section 4.1
    public class AttributeCertificateInfo : Sequence
    {
        // encoding rules
        static readonly Item[] info;

        /// <summary>
        /// Items 0 to 6 are required and items 7 and 8 are optional. The issuer at index 2 is
        /// created through ChoiceCreator, so its concrete type depends on the encoded alternative.
        /// </summary>
        static AttributeCertificateInfo()
        {
            // initialize
            Item[] items = {
                new Item(ObjectCreator<Integer>.Factory()),
                new Item(ObjectCreator<AttributeSubject>.Factory()),
                new Item(ChoiceCreator<AttributeCertIssuer>.Factory()),
                new Item(ObjectCreator<AlgorithmIdentifier>.Factory()),
                new Item(ObjectCreator<Integer>.Factory()),
                new Item(ObjectCreator<AttributeValidity>.Factory()),
                new Item(ObjectCreator<Attributes>.Factory()),
                new Item(ObjectCreator<BitString>.Factory(),     TypeUse.Optional),
                new Item(ObjectCreator<Extensions>.Factory(), TypeUse.Optional)
            };

            // set rules
            info = items;
        }

        /// <summary>
        /// The check runs after the base has decoded all fields. An issuer under any tag other than
        /// context 0 rejects the whole object.
        /// </summary>
        public AttributeCertificateInfo(IEncodable encodable) : base(encodable, info)
        {
            // check issuer
            if (Issuer.Tag != Tag.Context(0)) throw new InvalidDataException();
        }

        // encoded fields
        public Integer              Version      { get { return (Integer             )this[0]; } }
        public AttributeSubject     Subject      { get { return (AttributeSubject    )this[1]; } }
        /// <summary>
        /// Left as IEncodable rather than cast, because the choice may yield different types.
        /// </summary>
        public IEncodable           Issuer       { get { return                       this[2]; } }
        public AlgorithmIdentifier  Signature    { get { return (AlgorithmIdentifier )this[3]; } }
        public Integer              SerialNumber { get { return (Integer             )this[4]; } }
        public AttributeValidity    Validity     { get { return (AttributeValidity   )this[5]; } }
        public Attributes           Attributes   { get { return (Attributes          )this[6]; } }
        /// <summary>
        /// Index 7 and index 8 below are the two optional items in the rule table.
        /// </summary>
        public BitString            IssuerUniqueID{ get { return (BitString          )this[7]; } }
        public Extensions           Extensions   { get { return (Extensions          )this[8]; } }
    }
}
