/*
 * Models the ASN.1 sequence of GOST R 34.10 public key parameters: two required object identifiers
 * for the curve and digest sets, and an optional third for the encryption set.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.GOST.NortaVio
{
/// <summary>
/// Параметры открытого ключа ГОСТ Р 34.10 (GostR3410-2001-PublicKeyParameters, RFC 4357).
/// </summary>
public class PublicKeyParameters : Sequence
{
    // Структура данных
    private static readonly Item[] info = new Item[]
    {
        new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Normal  ),
        new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Normal  ),
        new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Optional)
    };
    // Конструкторы
    public PublicKeyParameters(IEncodable encodable) : base(encodable, info) {}
    /// <summary>
    /// The three identifiers fill indices 0, 1 and 2 in the order of info, the third going into the
    /// optional slot.
    /// </summary>
    public PublicKeyParameters(ObjectIdentifier publicKeyParamSet, 
        ObjectIdentifier digestParamSet, ObjectIdentifier encryptionParamSet) 
        : base(info, new IEncodable[] { publicKeyParamSet, digestParamSet, encryptionParamSet }) {}

    // наборы параметров кривой и хэширования
    public ObjectIdentifier PublicKeyParamSet  { get { return (ObjectIdentifier)this[0]; } }
    /// <summary>
    /// Reads index 1, the second required identifier.
    /// </summary>
    public ObjectIdentifier DigestParamSet     { get { return (ObjectIdentifier)this[1]; } }
}
}
