/*
 * Models an ASN.1 sequence of two algorithm identifiers: a key derivation function first, then an
 * encryption scheme. The static info table supplies an AlgorithmIdentifier factory for each
 * position. The first constructor decodes from an existing encodable, and the second assembles the
 * sequence from the two identifiers.
 */
using Aladdin.Math;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.ASN1.ISO.PKCS.PKCS5
{
////////////////////////////////////////////////////////////////////////
// Implements the PBES2Parameter structure.
////////////////////////////////////////////////////////////////////////
public class PBES2Parameter : Sequence
{
  // constructors
  public PBES2Parameter(IEncodable encodable) : base(encodable, info) {}
  /// <summary>
  /// The argument order here sets the field order, so it must match info and the accessors.
  /// </summary>
  public PBES2Parameter(AlgorithmIdentifier keyDerivationFunc,
                        AlgorithmIdentifier encryptionScheme)
    : base(info, new IEncodable[] { keyDerivationFunc, encryptionScheme }) {}

  // accessors
  public AlgorithmIdentifier KeyDerivationFunc { get { return (AlgorithmIdentifier)this[0]; } }
  /// <summary>
  /// Both fields share one type, so only the index tells them apart; swapping the entries in info
  /// or the constructor arguments would not fail a cast.
  /// </summary>
  public AlgorithmIdentifier EncryptionScheme  { get { return (AlgorithmIdentifier)this[1]; } }

  ////////////////////////////////////////////////////////////////////////
  // Private data
  ////////////////////////////////////////////////////////////////////////
  private static readonly Item[] info = new Item[] {
    new Item(ObjectCreator<AlgorithmIdentifier>.Factory()),
    new Item(ObjectCreator<AlgorithmIdentifier>.Factory())
  };
}
}
