/*
 * Models an ASN.1 sequence that pairs a PrivateKeyInfo with an optional identifier. The identifier
 * is a choice built through the Identifier choice factory in info. Both constructors pass info to
 * the base Sequence, which uses the TypeUse flags to mark the first field required and the second
 * optional.
 */
using Aladdin.Math;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS8;

namespace Aladdin.ASN1.ISO.PKCS.PKCS9.SMIME
{
////////////////////////////////////////////////////////////////////////
// Implements the EncKeyWithID structure.
////////////////////////////////////////////////////////////////////////
public class EncKeyWithID : Sequence
{
  // constructors
  public EncKeyWithID(IEncodable encodable) : base(encodable, info) {}
  /// <summary>
  /// The identifier is taken as a plain IEncodable, since the choice factory in info governs its
  /// accepted forms.
  /// </summary>
  public EncKeyWithID(PrivateKeyInfo privateKey, IEncodable identifier)
    : base(info, new IEncodable[] { privateKey, identifier }) {}

  // accessors
  public PrivateKeyInfo PrivateKey { get { return (PrivateKeyInfo)this[0]; } }
  /// <summary>
  /// The identifier is returned uncast because it is a choice, and info marks it optional, so a
  /// decoded structure may lack it.
  /// </summary>
  public IEncodable Identifier     { get { return          this[1];       } }

  ////////////////////////////////////////////////////////////////////////
  // Private data
  ////////////////////////////////////////////////////////////////////////
  private static readonly Item[] info = new Item[] {
    new Item(ObjectCreator<PrivateKeyInfo>.Factory(),      TypeUse.None), 
    new Item(ChoiceCreator<PKCS9.SMIME.Identifier>.Factory(), TypeUse.Optional) // OPTIONAL
  };
}
}
