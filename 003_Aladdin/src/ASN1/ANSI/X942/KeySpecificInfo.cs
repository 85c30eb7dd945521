/*
 * Represents the X9.42 KeySpecific-Info sequence (an algorithm identifier plus a four-byte
 * counter) on top of the Sequence base, which decodes or assembles its elements against the static
 * item schema. Both constructors then check that Counter is exactly 4 bytes, with 4 as both
 * minimum and maximum, and differ only in the flag they pass to that check.
 */
using Aladdin.Logging;
using PostSharp.Aspects;

namespace Aladdin.ASN1.ANSI.X942
{
  // KeySpecific-Info = SEQUENCE
  // {
  //   Algorithm    OBJECT IDENTIFIER,
  //   Counter      OCTET STRING SIZE (4)
  // }

  public class KeySpecificInfo : Sequence
  {
    public KeySpecificInfo(IEncodable encodable) : base(encodable, info)
    {
      OctetString.Validate(Counter, false, 4, 4);
    }

    public KeySpecificInfo(ObjectIdentifier algorithm, OctetString counter) 
      : base(info, algorithm, counter)
    {
      OctetString.Validate(Counter, true, 4, 4);
    }

    public ObjectIdentifier Algorithm
    {
      get { return (ObjectIdentifier)this[0]; }
    }

    public OctetString Counter
    {
      get { return (OctetString)this[1]; }
    }

    /////////////////////////////////////////////////////////////////////////

    static KeySpecificInfo()
    {
      // This runs before either constructor body, so info is already set when it is handed to the
      // base constructor.
      info = new Item[]
      {
        new Item(ObjectCreator<ObjectIdentifier>.Factory()),
        new Item(ObjectCreator<OctetString>.Factory())
      };
    }

    static Item[] info;
  }
}
