/*
 * Models a certificate template whose ten fields are all optional and each carry their own context
 * tag, so decoding can tell which fields are present. The only constructor takes an existing
 * encoding and matches it against the static item table, and the properties then read each field
 * by its position in that table. Issuer and subject are exposed untyped because both come from a
 * choice factory.
 */
using System;
using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKIX.POPO
{
    // The Certificate Template contains all or some of the fields
    // of an X.509 Certificate
    // CertTemplate ::= 
    //   SEQUENCE {
    //       version      [0] Version OPTIONAL,
    //       serialNumber [1] INTEGER OPTIONAL,
    //       signingAlg   [2] AlgorithmIdentifier OPTIONAL,
    //       issuer       [3] Name OPTIONAL,
    //       validity     [4] OptionalValidity OPTIONAL,
    //       subject      [5] Name OPTIONAL,
    //       publicKey    [6] SubjectPublicKeyInfo OPTIONAL,
    //       issuerUID    [7] BIT STRING OPTIONAL,
    //       subjectUID   [8] BIT STRING OPTIONAL,
    //       extensions   [9] Extensions OPTIONAL 
    // }
    public class CertTemplate : Sequence
    {
        // Constructor
        public CertTemplate(IEncodable encodable) : base(encodable, info){}

        // Properties
        public Integer                Version      { get { return (Integer              )this[0]; } }
        /// <summary>
        /// Index 1 holds the [1] serial number, and index and tag number are equal for every field
        /// here, which keeps the getters aligned with the table.
        /// </summary>
        public Integer                SerialNumber { get { return (Integer              )this[1]; } }
        public AlgorithmIdentifier    SigningAlg   { get { return (AlgorithmIdentifier  )this[2]; } }
        /// <summary>
        /// Returned as IEncodable because the Name item is built by a choice factory, so its
        /// concrete type depends on the encoding.
        /// </summary>
        public IEncodable             Issuer       { get { return                          this[3];  } }
        public OptionalValidity       Validity     { get { return (OptionalValidity     )this[4]; } }
        public IEncodable             Subject      { get { return                          this[5];  } }
        public SubjectPublicKeyInfo   PublicKey    { get { return (SubjectPublicKeyInfo  )this[6]; } }
        /// <summary>
        /// Both unique-identifier fields share the BitString type and are told apart only by their
        /// tags, [7] and [8].
        /// </summary>
        public BitString              IssuerUID    { get { return (BitString             )this[7]; } }
        public BitString              SubjectUID   { get { return (BitString             )this[8]; } }
        public Extensions             Extensions   { get { return (Extensions            )this[9]; } }

        // Items
        private static readonly Item[] info;
        static CertTemplate() 
        {
            // The tags must stay distinct. With every item optional, the tag is what matches an
            // encoded element to its item; for example, it is the only way to separate the two
            // optional INTEGERs at [0] and [1].
            info = new Item[]
   	        {
		        new Item(
                    ObjectCreator<Integer>.Factory(), TypeUse.Optional, Tag.Context(0)), 
                new Item(
                    ObjectCreator<Integer>.Factory(), TypeUse.Optional, Tag.Context(1)), 
                new Item(
                    ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Optional, Tag.Context(2)), 
                new Item(
                    ChoiceCreator<Name>.Factory(), TypeUse.Optional, Tag.Context(3)),
                new Item(
                    ObjectCreator<OptionalValidity>.Factory(), TypeUse.Optional, Tag.Context(4)), 
                new Item(
                    ChoiceCreator<Name>.Factory(), TypeUse.Optional, Tag.Context(5)),
                new Item(
                    ObjectCreator<SubjectPublicKeyInfo>.Factory(), TypeUse.Optional, Tag.Context(6)), 
                new Item(
                    ObjectCreator<BitString>.Factory(), TypeUse.Optional, Tag.Context(7)), 
                new Item(
                    ObjectCreator<BitString>.Factory(), TypeUse.Optional, Tag.Context(8)), 
                new Item(
                    ObjectCreator<Extensions>.Factory(), TypeUse.Optional, Tag.Context(9)) 
		    };
        }
    }
}
