using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.ASN1.ISO.PKCS
{
////////////////////////////////////////////////////////////////////////////////
// This type is defined in PKCS #9, PKCS #10, PKCS #11, and PKCS #15 and is
// copied here for convenience. It is used by PKCS #12 (and others).
//
// String ::= CHOICE {
//   ia5String IA5String (SIZE (1..pkcs-9-ub-pkcs9String)), 
//   directoryString DirectoryString {pkcs-9-ub-pkcs9String}
// }
////////////////////////////////////////////////////////////////////////////////

public class PKCS9String : Choice
{
  /// <summary>
  /// The order of the entries decides which alternative is tried first. The IA5 form requires 1 to
  /// 255 characters, while the directory form allows 0 to 255.
  /// </summary>
  private static readonly Item[] info = new Item[] {
    new Item(ObjectCreator<IA5String>.Factory(1, 255), TypeUse.DEFAULT),
    new Item(ChoiceCreator<DirectoryString>.Factory(0, 255), TypeUse.DEFAULT),
  };

  // constructors
  public PKCS9String() : base(info) {}
}

}
