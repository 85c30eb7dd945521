/*
 * Describes RoleSyntax as two entries: an optional GeneralNames under context tag 0 and a required
 * GeneralName choice under context tag 1. Both constructors pass this table to the Sequence base,
 * and the accessors index components in the same order.
 */
using Aladdin.ASN1;


namespace Aladdin.ASN1.ISO.PKIX.AT
{
  // RoleSyntax ::= SEQUENCE {
  //   roleAuthority [0] GeneralNames OPTIONAL,
  //   roleName      [1] GeneralName
  // }
  
  public class RoleSyntax : Sequence
  {
    private static readonly Item[] info;

    // Constructors
    public RoleSyntax(IEncodable encodable) : base(encodable, info)
    {
    }
    /// <summary>
    /// The values go in table order, so roleAuthority fills the optional tag-0 slot and roleName
    /// fills the required tag-1 slot.
    /// </summary>
    public RoleSyntax(GeneralNames roleAuthority, IEncodable roleName) :
      base(info, new IEncodable[] { roleAuthority, roleName })
    {
    }
    
    // Accessors
    public GeneralNames RoleAuthority
    {
      get { return (GeneralNames)this[0]; }
    }
    public IEncodable RoleName
    {
      get { return this[1]; }
    }
    
    ///////////////////////////////////////////////////////////////////////////
    static RoleSyntax()
    {
      info = new Item[]
      {
        new Item(ObjectCreator<GeneralNames>.Factory(), TypeUse.Optional, Tag.Context(0)),
        new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Required, Tag.Context(1))
      };
    }
  }
}
