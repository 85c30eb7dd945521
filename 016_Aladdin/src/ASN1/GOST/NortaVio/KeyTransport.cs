/*
 * Represents a two-element ASN.1 sequence of an encrypted session key and its transport
 * parameters. It is either decoded from an encodable or built from the two parts, using the static
 * info layout.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.GOST.NortaVio
{
 public class KeyTransport: Sequence
 {
  // Конструктор
  public KeyTransport(IEncodable encodable) : base(encodable, info) {}

  // Конструктор
  public KeyTransport(EncryptedKey sessionEncryptedKey, TransportParameters transportParameters)

    : base(info, new IEncodable[] { sessionEncryptedKey, transportParameters }) {}

  public EncryptedKey SessionEncryptedKey 
  { 
    get { return (EncryptedKey)this[0]; }
  }

  public TransportParameters TransportParameters
  {      
    get { return (TransportParameters)this[1]; }
  }

  // Структура
  private static readonly Item[] info;

  // Конструктор
  static KeyTransport()
  {
   info = new Item[2]; 

   info[0] = new Item(ObjectCreator<EncryptedKey>.Factory(), TypeUse.Explicit, Tag.Any);
   // Unlike the first element, the transport parameters are implicitly tagged with context tag 0.
   info[1] = new Item(ObjectCreator<TransportParameters>.Factory(), 
                      TypeUse.Implicit, Tag.Context(0));
  }
 }
}
