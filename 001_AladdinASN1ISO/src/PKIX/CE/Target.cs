/*
 * Describes the Target choice as three alternatives under context tags 0, 1 and 2. targetName and
 * targetGroup are both GeneralName, so only their tags tell them apart.
 */
using Aladdin.ASN1;


namespace Aladdin.ASN1.ISO.PKIX.CE
{
  // Target ::= CHOICE {
  //   targetName GeneralName,
  //   targetGroup GeneralName,
  //   targetCert  TargetCert
  // }
  
  public class Target : Choice
  {
    private static readonly Item[] info;

    // Constructor
    public Target() : base(info)
    {
    }
    
    ///////////////////////////////////////////////////////////////////////////
    static Target()
    {
      // The first two entries use the same factory, so their tags have to stay distinct.
      info = new Item[]
      {
        new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Required, Tag.Context(0)),
        new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Required, Tag.Context(1)),
        new Item(ObjectCreator<TargetCert>.Factory(), TypeUse.Required, Tag.Context(2))
      };
    }
  }
}
