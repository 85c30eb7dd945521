/*
 * Represents a decode-only ASN.1 sequence of an attribute bit string and an algorithm identifier,
 * with no constructor for building one from parts.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.ASN1.GOST.NortaVio
{
 public class PrivateKeyParameters: Sequence
 {
  // Конструктор
  public PrivateKeyParameters(IEncodable encodable) : base(encodable, info) {}

  public BitString Attributes 
  { 
    get { return (BitString)this[0]; }
  }

  public AlgorithmIdentifier PrivateKeyAlgorithm
  {      
    get { return (AlgorithmIdentifier)this[1]; }
  }

  // Структура
  private static readonly Item[] info;

  // Конструктор
  static PrivateKeyParameters()
  {
   info = new Item[2]; 

   info[0] = new Item(ObjectCreator<BitString>.Factory(), TypeUse.Explicit, Tag.Any);
   // The algorithm identifier carries an explicit context tag 0, while the attributes in slot 0
   // accept any tag.
   info[1] = new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), 
                      TypeUse.Explicit, Tag.Context(0));
  }
 }
}
