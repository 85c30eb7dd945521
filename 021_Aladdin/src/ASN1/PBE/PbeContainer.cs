/*
 * Models a four-element ASN.1 sequence, an object identifier followed by three octet strings,
 * which is either decoded from an existing encodable or assembled from its parts. Both
 * constructors pass the same static item table to the Sequence base, and each property fetches its
 * element by position and casts it.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.PBE
{
///////////////////////////////////////////////////////////////////////////
// Структура PBE-контейнера
///////////////////////////////////////////////////////////////////////////
public class PbeContainer : Sequence
{
    // описание структуры 
    private static readonly Item[] info = new Item[] {
      new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Explicit), 
      new Item(ObjectCreator< OctetString >.Factory(), TypeUse.Explicit), 
      new Item(ObjectCreator< OctetString >.Factory(), TypeUse.Explicit), 
      new Item(ObjectCreator< OctetString >.Factory(), TypeUse.Explicit)
    };

    // конструктор
    public PbeContainer(IEncodable encodable) : base(encodable, info) {}
    /// <summary>
    /// The element order here must follow the item table, because the accessors below cast by
    /// index.
    /// </summary>
    public PbeContainer(string oid, OctetString data, OctetString encrypted, OctetString mac)
        : base(info, new IEncodable[] { new ObjectIdentifier(oid), data, encrypted, mac }) {}

    // тип данных
    public ObjectIdentifier OID
    {
      get { return (ObjectIdentifier)this[0]; }
    }

    // данные
    public OctetString Data
    {
      get { return (OctetString)this[1]; }
    }

    // шифрованные данные
    public OctetString Encrypted
    {
      get { return (OctetString)this[2]; }
    }

    // имитовставка
    public OctetString Mac
    {
      // Index 3 is the last item in the table.
      get { return (OctetString)this[3]; }
    }
};

}
