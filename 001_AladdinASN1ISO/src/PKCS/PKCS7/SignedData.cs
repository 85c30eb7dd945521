/*
 * Maps the CMS SignedData structure and its signer lookups onto the library's ASN.1 base types.
 * SignedData and SignerIdentifier list their fields in static Item tables that the Sequence and
 * Choice bases use to lay out elements. SignerInfos is a set of SignerInfo with indexers that find
 * a signer by identifier, matching on both tag and value.
 */
using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
	///////////////////////////////////////////////////////////////////////////
	// SignedData ::= SEQUENCE {
	//     version           CMSVersion,
	//     digestAlgorithms  DigestAlgorithmIdentifiers,
	//     encapContentInfo  EncapsulatedContentInfo,
	//     certificates  [0] IMPLICIT CertificateSet OPTIONAL,
	//     crls          [1] IMPLICIT RevocationInfoChoices OPTIONAL,
	//     signerInfos       SignerInfos 
	// }
	///////////////////////////////////////////////////////////////////////////

	public class SignedData : Sequence
	{
		// constructor
		public SignedData(IEncodable encodable) : base(encodable, info) {}

		// values
		public Integer               Version            { get { return (Integer              )this[0]; } }
		/// <summary>
		/// Each index is the position of the matching entry in the info table below, so the
		/// properties and the table must change together.
		/// </summary>
		public AlgorithmIdentifiers  DigestAlgorithms   { get { return (AlgorithmIdentifiers )this[1]; } }
		public EncapsulatedContentInfo EncapContentInfo { get { return (EncapsulatedContentInfo)this[2]; } }
		public CertificateSet        Certificates       { get { return (CertificateSet       )this[3]; } }
		public RevocationInfoChoices Crls               { get { return (RevocationInfoChoices)this[4]; } }
		public SignerInfos           SignerInfos        { get { return (SignerInfos          )this[5]; } }

		// encoding info
		private static readonly Item[] info;
		
		/// <summary>
		/// C# runs this static constructor before any instance is built, so info is already set
		/// when the constructor passes it to the Sequence base.
		/// </summary>
		static SignedData()
		{
			// Required plain fields use Tag.Any. The two optional fields get context tags [0] and
			// [1], matching the IMPLICIT tags in the schema.
			info = new Item[]
			{
				new Item(ObjectCreator<Integer              >.Factory(), TypeUse.Required, Tag.Any),
				new Item(ObjectCreator<AlgorithmIdentifiers >.Factory(), TypeUse.Required, Tag.Any),
				new Item(ObjectCreator<EncapsulatedContentInfo>.Factory(), TypeUse.Required, Tag.Any),
				new Item(ObjectCreator<CertificateSet       >.Factory(), TypeUse.Optional, Tag.Context(0)),
				new Item(ObjectCreator<RevocationInfoChoices>.Factory(), TypeUse.Optional, Tag.Context(1)),
				new Item(ObjectCreator<SignerInfos          >.Factory(), TypeUse.Required, Tag.Any)
			};
		}
	}
	
	///////////////////////////////////////////////////////////////////////////
	// SignerIdentifier ::= CHOICE {
	//   issuerAndSerialNumber IssuerAndSerialNumber,
	//   subjectKeyIdentifier  [0] IMPLICIT SubjectKeyIdentifier }
	///////////////////////////////////////////////////////////////////////////

	public class SignerIdentifier : Choice
	{
		// constructor
		public SignerIdentifier() : base(info) {}
		
		// values
		private static readonly Item[] info;
		
		static SignerIdentifier()
		{
			// The two alternatives are told apart by tag: an untagged issuer/serial sequence, or a
			// [0]-tagged octet string holding the subject key identifier.
			info = new Item[]
			{
				new Item(ObjectCreator<IssuerSerialNumber>.Factory(), TypeUse.Required, Tag.Any),
				new Item(ObjectCreator<OctetString       >.Factory(), TypeUse.Required, Tag.Context(0))
			};
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// SignerInfos ::= SET OF SignerInfo
	///////////////////////////////////////////////////////////////////////////

	public class SignerInfos : Set<SignerInfo>
	{
        // constructor
        public SignerInfos(IEncodable encodable) : base(encodable) {}
        
        // constructor
        public SignerInfos(params SignerInfo[] values) : base(values) {}
        
        // accessors
        public SignerInfo this[IssuerSerialNumber value] 
        { 
            get 
            {
                // Scans in set order and returns the first match, so with duplicate identifiers
                // only the first SignerInfo is reachable.
                foreach(SignerInfo si in this) 
                {
                    // The Sequence tag check keeps key-identifier signers out of the comparison
                    // with an issuer/serial value.
                    if (si.Sid.Tag == Tag.Sequence && value.Equals(si.Sid)) return si;
                }
                // Null when nothing matches, including when the set is empty.
                return null; 
            }
        }
        
        public SignerInfo this[OctetString value] 
        { 
            get 
            {
                foreach(SignerInfo si in this) 
                {
                    // The Context(0) tag check limits the comparison to signers identified by
                    // subject key identifier.
                    if (si.Sid.Tag == Tag.Context(0) && value.Equals(si.Sid)) return si;
                }
                // Null when no signer carries this key identifier.
                return null; 
            }
        }
    }
}
