/*
 * Represents a two-element ASN.1 sequence of key-transfer content followed by an octet string.
 * Both constructors give the shared static info layout to Sequence: one decodes an existing
 * encodable, and the other builds the sequence from its two parts.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.GOST.NortaVio
{
 public class KeyTransfer_512: Sequence
 {
  // Конструктор
  public KeyTransfer_512(IEncodable encodable) : base(encodable, info) {}

  // Конструктор
  public KeyTransfer_512(KeyTransferContent_512 keyTransferContent, 
                         OctetString macKeyTransferContent)

    : base(info, new IEncodable[] { keyTransferContent, macKeyTransferContent }) {}

  public KeyTransferContent_512 KeyTransferContent
  {      
    get { return (KeyTransferContent_512)this[0]; }
  }

  public OctetString MacKeyTransferContent
  { 
    get { return (OctetString)this[1]; }
  }

  // Структура
  private static readonly Item[] info;

  // Конструктор
  static KeyTransfer_512() 
  {
   // Slot order here must match the getter indexes, because the getters cast this[0] and this[1]
   // to the types created for those slots.
   info = new Item[2]; 

   info[0] = new Item(ObjectCreator<KeyTransferContent_512>.Factory(), TypeUse.Explicit, Tag.Any);
   info[1] = new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Explicit, Tag.Any);
  }
 }
}
