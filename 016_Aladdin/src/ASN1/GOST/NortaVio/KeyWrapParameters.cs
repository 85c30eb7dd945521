/*
 * Represents an ASN.1 sequence of a parameter-set identifier followed by a UKM octet string. Both
 * constructors check Ukm against the bounds 8 and 8, passing false when decoding and true when
 * building.
 */
using Aladdin.ASN1;

using Aladdin.Logging;

namespace Aladdin.ASN1.GOST.NortaVio
{
 // Набор параметров + синхропосылка
 public class KeyWrapParameters: Sequence
 {
  // Конструктор
  public KeyWrapParameters(IEncodable encodable) : base(encodable, info) 
  {
   // Ukm reads this[1], so this check only works after the base constructor has filled in the
   // elements.
   OctetString.Validate(Ukm, false, 8, 8); 
  }

  // Конструктор
  public KeyWrapParameters(ObjectIdentifier encryptionParamSet, OctetString ukm)

    : base(info, new IEncodable[] { encryptionParamSet, ukm })
  {
   OctetString.Validate(Ukm, true, 8, 8); 
  }

  // Набор параметров
  public ObjectIdentifier ParamSet 
  { 
    get { return (ObjectIdentifier)this[0]; }
  }

  // Синхропосылка
  public OctetString Ukm
  {      
    get { return (OctetString)this[1]; }
  }

  // Структура
  private static readonly Item[] info;

  // Конструктор
  static KeyWrapParameters()
  {
   info = new Item[2]; 

   info[0] = new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Explicit);
   info[1] = new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Implicit); 
  }
 }
}
