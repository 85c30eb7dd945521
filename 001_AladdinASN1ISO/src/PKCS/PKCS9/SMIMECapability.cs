using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKCS.PKCS9
{
////////////////////////////////////////////////////////////////////////////////
// http://tools.ietf.org/html/draft-dusse-smime-msg-00
//
// SMIMECapability ::= SEQUENCE {
//   capabilityID OBJECT IDENTIFIER, -- unique identifier
//   parameters ANY DEFINED BY -- must be +some object identifiers
//   capabilityID OPTIONAL -- additional information
// }
////////////////////////////////////////////////////////////////////////////////

public class SMIMECapability : Sequence
{
  /// <summary>
  /// Element order fixes the positions used by the accessors: index 0 is the capability identifier
  /// and index 1 the parameters, so reordering these entries would break Algorithm and Parameters.
  /// </summary>
  private static readonly Item[] info = new Item[] {
    new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.DEFAULT), // untagged object id
    new Item(ImplicitCreator.Factory, TypeUse.DEFAULT), // implicit untaggable
  };

  // constructors
  public SMIMECapability(IEncodable encodable) : base(encodable, info) {}
  /// <summary>
  /// The algorithm text is wrapped in an ObjectIdentifier, and the parameters are passed through as
  /// given.
  /// </summary>
  public SMIMECapability(string algorithm, IEncodable parameters) :
    base(info, new IEncodable[] { new ObjectIdentifier(algorithm), parameters }) {}

  // accessors
  public ObjectIdentifier Algorithm   { get { return (ObjectIdentifier)this[0]; } }
  /// <summary>
  /// Returns element 1 as a plain IEncodable, so callers must cast it to the type that the
  /// algorithm identifier implies.
  /// </summary>
  public IEncodable      Parameters   { get { return               this[1];    } }
}

}
