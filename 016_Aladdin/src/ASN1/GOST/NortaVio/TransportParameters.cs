/*
 * Models the ASN.1 sequence of key transport parameters: an encryption parameter-set OID, an
 * optional ephemeral public key carried under context tag [0], and the UKM octet string. Each
 * field is read back by position.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.ASN1.GOST.NortaVio
{
/// <summary>
/// Параметры транспорта ключа (GostR3410-TransportParameters, RFC 4357).
/// </summary>
public class TransportParameters : Sequence
{
    // Структура данных
    private static readonly Item[] info = new Item[]
    {
        new Item(ObjectCreator<ObjectIdentifier    >.Factory(), TypeUse.Normal                  ),
        new Item(ObjectCreator<SubjectPublicKeyInfo>.Factory(), TypeUse.Optional, Tag.Context(0)),
        new Item(ObjectCreator<OctetString         >.Factory(), TypeUse.Normal                  )
    };
    // Конструкторы
    public TransportParameters(IEncodable encodable) : base(encodable, info) {}
    /// <summary>
    /// Arguments fill indices 0, 1 and 2 in the order of info.
    /// </summary>
    public TransportParameters(ObjectIdentifier encryptionParamSet, 
        SubjectPublicKeyInfo ephemeralPublicKey, OctetString ukm) 
        : base(info, new IEncodable[] { encryptionParamSet, ephemeralPublicKey, ukm }) {}

    // набор параметров шифрования, эфемерный ключ и UKM
    public ObjectIdentifier     EncryptionParamSet { get { return (ObjectIdentifier    )this[0]; } }
    /// <summary>
    /// Index 1 is the optional field, context-tagged [0].
    /// </summary>
    public SubjectPublicKeyInfo EphemeralPublicKey { get { return (SubjectPublicKeyInfo)this[1]; } }
    public OctetString          Ukm                { get { return (OctetString         )this[2]; } }
}
}
