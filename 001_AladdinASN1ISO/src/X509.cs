/*
 * Provides ASN.1 wrapper types for the X.509 and CMS structures named in the header comments. Each
 * sequence class passes a static Item schema, pairing an element factory with Mandatory or
 * Optional use, to its base. The base either decodes an existing encodable against that schema or
 * builds a new value from the given parts. Properties then read elements by position and cast them
 * to the type the schema declares for that slot.
 */
using System;


using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO
{
///////////////////////////////////////////////////////////////////////////
// CertificateSet ::= SET OF CertificateChoices

public class CertificateSet : Set
{
    /// <summary>
    /// Each element of the decoded SET is built through the CertificateChoices factory, so one set
    /// can hold different certificate alternatives.
    /// </summary>
    public CertificateSet(IEncodable encodable)
        : base(ChoiceCreator<CertificateChoices>.Factory(), encodable)
        {
        }
    public CertificateSet(params IEncodable[] values)
        : base(ChoiceCreator<CertificateChoices>.Factory(), values)
        {
        }
}

///////////////////////////////////////////////////////////////////////////
// AlgorithmIdentifiers ::= SET OF AlgorithmIdentifier

public class AlgorithmIdentifiers : Set<AlgorithmIdentifier>
{
    // Constructor
    public AlgorithmIdentifiers(IEncodable encodable)
        : base(encodable)
        {
        }

    // Constructor
    public AlgorithmIdentifiers(params AlgorithmIdentifier[] values)
        : base(values)
        {
        }

    // Indexer
    public AlgorithmIdentifier this[string oid]
    {
        // The lookup is a linear scan that compares the dotted OID string exactly, so with
        // duplicate OIDs the first one found wins.
        get
        {
            foreach(AlgorithmIdentifier a in this)
            {
                if (a.Algorithm.Value == oid) return a;
            }
            // Null is returned when no entry matches, which includes an empty set.
            return null;
        }
    }
    
}
    
///////////////////////////////////////////////////////////////////////////
// AlgorithmIdentifier ::= SEQUENCE {
//        algorithm ALGORITHM-IDENTIFIER.&id({IOSet}),
//        parameters ALGORITHM-IDENTIFIER.&Type({IOSet}{@algorithm}) OPTIONAL}

public class AlgorithmIdentifier : Sequence
{
    /// <summary>
    /// Slot 0 is the mandatory algorithm OID; slot 1 holds the optional parameters, whose type
    /// depends on the algorithm and is left to ImplicitCreator.
    /// </summary>
    private readonly static Item[] info =

          new Item[] {new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Mandatory),
                      new Item(ImplicitCreator.Factory,                   TypeUse.Optional )};
    
    // Constructors
    public AlgorithmIdentifier(IEncodable encodable) : base(encodable, info)
    { 
        // Parameters that are present but have zero-length content are rewrapped as a Null, so
        // callers see an ASN.1 NULL rather than a generic implicit value.
        if(this[1] != null && this[1].Content.Length == 0) this[1] = new Null(this[1]);
    }

    public AlgorithmIdentifier(string algorithm, IEncodable parameters)
        : base(info, new IEncodable[] {new ObjectIdentifier(algorithm), parameters}) {}
    
    // Properties
    public ObjectIdentifier Algorithm => (ObjectIdentifier)this[0];
    /// <summary>
    /// Returns null when the encoding had no parameters element, as the check in the decoding
    /// constructor shows.
    /// </summary>
    public IEncodable       Parameters => this[1];
}
} // Aladdin.ASN1.ISO



///////////////////////////////////////////////////////////////////////////
// CMS 

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
///////////////////////////////////////////////////////////////////////////
// DigestedData ::= SEQUENCE {
//         version CMSVersion,
//         digestAlgorithm DigestAlgorithmIdentifier,
//         encapContentInfo EncapsulatedContentInfo,
//         digest Digest }

public class DigestedData : Sequence
{
    /// <summary>
    /// The order of these four items fixes the indices 0 to 3 that the properties below use.
    /// </summary>
    private readonly static Item[] info =

          new Item[] {new Item(ObjectCreator<Integer>.Factory(),                 TypeUse.Mandatory),
                      new Item(ObjectCreator<AlgorithmIdentifier>.Factory(),     TypeUse.Mandatory),
                      new Item(ObjectCreator<EncapsulatedContentInfo>.Factory(), TypeUse.Mandatory),
                      new Item(ObjectCreator<OctetString>.Factory(),             TypeUse.Mandatory)};
    
    // Constructors
    public DigestedData(IEncodable encodable) : base(encodable, info) {}
    /// <summary>
    /// The argument array must follow the same order as info, because each value is checked against
    /// the schema item at its position.
    /// </summary>
    public DigestedData(Integer version, AlgorithmIdentifier digestAlgorithm, 
                        EncapsulatedContentInfo encapContentInfo, OctetString digest)
        : base(info, new IEncodable[] {version, digestAlgorithm, encapContentInfo, digest}) {}

    // Properties
    public Integer                Version => (Integer)this[0];
    /// <summary>
    /// The casts rely on the schema having built each slot with the matching factory.
    /// </summary>
    public AlgorithmIdentifier    DigestAlgorithm => (AlgorithmIdentifier)this[1];
    public EncapsulatedContentInfo EncapContentInfo => (EncapsulatedContentInfo)this[2];
    public OctetString            Digest => (OctetString)this[3];
}
} // Aladdin.ASN1.ISO.PKCS.PKCS7
