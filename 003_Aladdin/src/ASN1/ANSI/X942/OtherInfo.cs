/*
 * Represents the X9.42 OtherInfo sequence: a nested KeySpecificInfo, an optional party A octet
 * string and a supplementary public octet string. The decoding constructor parses through the
 * static schema, which creates keyInfo as a KeySpecificInfo and so also applies its 4-byte counter
 * check. The building constructor passes the three values in schema order.
 */
using Aladdin.Logging;
using PostSharp.Aspects;

namespace Aladdin.ASN1.ANSI.X942
{
  // OtherInfo = SEQUENCE
  // {
  //   keyInfo         KeySpecific-Info,
  //   partyAInfo      OCTET STRING OPTIONAL,
  //   suppPubInfo     OCTET STRING
  // }

  public class OtherInfo : Sequence
  {
    public OtherInfo(IEncodable encodable) : base(encodable, info)
    {
    }
 
    public OtherInfo(
      KeySpecificInfo keyInfo, OctetString partyAInfo, OctetString suppPubInfo
      ) : base(info, new IEncodable[] { keyInfo, partyAInfo, suppPubInfo })
    {
    }

    public KeySpecificInfo KeyInfo
    {
      get { return (KeySpecificInfo)this[0]; }
    }

    public OctetString PartyAInfo
    {
      get { return (OctetString)this[1]; }
    }

    public OctetString SuppPubInfo
    {
      get { return (OctetString)this[2]; }
    }

    /////////////////////////////////////////////////////////////////////////

    static OtherInfo()
    {
      // Item order fixes the indexes that the properties read, and only the middle item is
      // optional.
      info = new Item[]
      {
        new Item(ObjectCreator<KeySpecificInfo>   .Factory()),
        new Item(ObjectCreator<OctetString>       .Factory(), TypeUse.Optional),
        new Item(ObjectCreator<OctetString>       .Factory())
      };
    }

    static Item[] info;
  }
}
