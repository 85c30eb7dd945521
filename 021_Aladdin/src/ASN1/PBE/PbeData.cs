/*
 * Models a two-element ASN.1 sequence holding an integer version and an octet string, either
 * decoded from an encodable or built from the two values against the same static item table.
 */
using System;

using Aladdin.ASN1;

namespace Aladdin.ASN1.PBE
{
///////////////////////////////////////////////////////////////////////////
// Данные в составе PBE-контейнера
///////////////////////////////////////////////////////////////////////////
public class PbeData : Sequence
{
    // описание структуры 
    private static readonly Item[] info = new Item[] {
      new Item(ObjectCreator<Integer>.Factory(), TypeUse.Explicit), 
      new Item(ObjectCreator< OctetString >.Factory(), TypeUse.Explicit)
    };

    // конструктор
    public PbeData(IEncodable encodable) : base(encodable, info) {}
    /// <summary>
    /// The argument order matches the table, so Version reads index 0 and Certificate reads index
    /// 1.
    /// </summary>
    public PbeData(Integer version, OctetString certificate)
        : base(info, new IEncodable[] { version, certificate }) {}

    // версия
    public Integer Version
    {
      get { return (Integer)this[0]; }
    }

    // сертификат
    public OctetString Certificate
    {
      get { return (OctetString)this[1]; }
    }
};

}
