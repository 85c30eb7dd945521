/*
 * Models a two-field ASN.1 sequence holding a salt octet string followed by an integer iteration
 * count. Both constructors hand the base Sequence the static info table, which fixes the field
 * order and the factory used for each position. Each constructor then checks the salt size,
 * passing 8 as both size bounds.
 */
using Aladdin.Math;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.ASN1.ISO.PKCS.PKCS5
{
////////////////////////////////////////////////////////////////////////
// Implements the PBEParameter structure.
////////////////////////////////////////////////////////////////////////
public class PBEParameter : Sequence
{
  // constructors
  public PBEParameter(IEncodable encodable) : base(encodable, info)
  {
    // check the size
    OctetString.Validate(Salt, false, 8, 8);
  }

  /// <summary>
  /// Builds the sequence from ready-made parts in info order, then checks the salt with the same 8
  /// and 8 bounds as the decoding constructor but with true as the second argument.
  /// </summary>
  public PBEParameter(OctetString salt, Integer iterationCount)
    : base(info, new IEncodable[] { salt, iterationCount })
  {
    // check the size
    OctetString.Validate(Salt, true, 8, 8);
  }

  // accessors
  public OctetString Salt           { get { return (OctetString)this[0]; } }
  /// <summary>
  /// The accessors cast by position, so indices 0 and 1 must stay in step with the order of entries
  /// in info.
  /// </summary>
  public Integer     IterationCount { get { return (Integer)    this[1]; } }

  ////////////////////////////////////////////////////////////////////////
  // Private data
  ////////////////////////////////////////////////////////////////////////
  private static readonly Item[] info = new Item[] {
    new Item(ObjectCreator<OctetString>.Factory()),
    new Item(ObjectCreator<Integer>.Factory())   };
}
}
