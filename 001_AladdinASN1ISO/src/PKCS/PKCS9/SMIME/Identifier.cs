using Aladdin.Math;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.ASN1.ISO.PKCS.PKCS9.SMIME
{
////////////////////////////////////////////////////////////////////////
// Implements the Identifier structure.
////////////////////////////////////////////////////////////////////////
public class Identifier : Choice
{
  // constructors
  public Identifier() : base(info) {}

  ////////////////////////////////////////////////////////////////////////
  // Private data
  ////////////////////////////////////////////////////////////////////////
  private static readonly Item[] info = new Item[] {
    new Item(ObjectCreator<UTF8String>.Factory()       ),
    new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.None),
  };
}
}
