/*
 * Describes SvceAuthInfo as a table of three required elements (two GeneralName choices, then an
 * octet string) that both constructors pass to the Sequence base. The accessors read components by
 * position in table order.
 */
using Aladdin.ASN1;


namespace Aladdin.ASN1.ISO.PKIX.ACA
{
  // SvceAuthInfo ::= SEQUENCE {
  //   service  GeneralName,
  //   ident    GeneralName,
  //   authInfo OCTET STRING
  // }
  
  public class SvceAuthInfo : Sequence
  {
    /// <summary>
    /// This is shared by all instances and filled by the static constructor, which C# runs before
    /// any instance constructor uses it.
    /// </summary>
    private static readonly Item[] info;

    // Constructors
    public SvceAuthInfo(IEncodable encodable) : base(encodable, info)
    {
    }
    public SvceAuthInfo(IEncodable service, IEncodable ident, OctetString authInfo) : 
      base(info, new IEncodable[] { service, ident, authInfo })
    {
    }

    // Accessors 
    public IEncodable Service
    {
      get { return this[0]; }
    }
    public IEncodable Ident
    {
      get { return this[1]; }
    }
    public OctetString AuthInfo
    {
      // Index 2 is the octet-string entry. The cast throws InvalidCastException if another type is
      // stored there.
      get { return (OctetString)this[2]; }
    }
    
    ///////////////////////////////////////////////////////////////////////////
    static SvceAuthInfo()
    {
      info = new Item[]
      {
        new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Required),
        new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Required),
        new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Required)
      };
    }
  }
}
