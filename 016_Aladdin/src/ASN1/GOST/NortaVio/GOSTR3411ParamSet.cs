/*
 * Models the two-field ASN.1 sequence of GOST R 34.11-94 hash parameters: a substitution table and
 * a start value. Parameters maps the test and CryptoPro set OIDs to a value built from one of the
 * two static 64-byte tables below. Each table is paired with a 32-byte all-zero start value, and
 * any other OID is rejected.
 */
using System;

using Aladdin.ASN1;

namespace Aladdin.ASN1.GOST.NortaVio
{
/// <summary>
/// Набор параметров ГОСТ Р 34.11-94 (GostR3411-94-ParamSetParameters, RFC 4357).
/// </summary>
public class GOSTR3411ParamSet : Sequence
{
    // Структура данных
    private static readonly Item[] info = new Item[]
    {
        new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Normal),
        new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Normal)
    };
    // Конструкторы
    public GOSTR3411ParamSet(IEncodable encodable) : base(encodable, info) {}
    /// <summary>
    /// hUZ becomes index 0 and h0 index 1, the order in which HUZ and H0 read them back.
    /// </summary>
    public GOSTR3411ParamSet(OctetString hUZ, OctetString h0) : base(info, new IEncodable[] { hUZ, h0 }) {}

    // таблица подстановок и стартовое значение
    public OctetString HUZ { get { return (OctetString)this[0]; } }
    public OctetString H0  { get { return (OctetString)this[1]; } }

    // Параметры по идентификатору набора
    public static GOSTR3411ParamSet Parameters(string oid)
    {
        // Exact string match. Each call builds a new sequence and a new zero start array, while
        // the table arrays come from the shared static fields.
        switch (oid)
        {
        // тестовый набор параметров
        case "1.2.643.2.2.30.0": return new GOSTR3411ParamSet(
            new OctetString(TestUZ), new OctetString(new byte[32])
        ); 
        // набор параметров КриптоПро
        case "1.2.643.2.2.30.1": return new GOSTR3411ParamSet(
            new OctetString(CryptoProUZ), new OctetString(new byte[32])
        ); 
        }
        // неизвестный набор параметров
        throw new NotSupportedException();
    }
    // таблицы подстановок (RFC 4357)
    private static readonly byte[] TestUZ = 
    {
            0x4E, 0x57, 0x64, 0xD1, 0xAB, 0x8D, 0xCB, 0xBF,
            0x94, 0x1A, 0x7A, 0x4D, 0x2C, 0xD1, 0x10, 0x10,
            0xD6, 0xA0, 0x57, 0x35, 0x8D, 0x38, 0xF2, 0xF7,
            0x0F, 0x49, 0xD1, 0x5A, 0xEA, 0x2F, 0x8D, 0x94,
            0x62, 0xEE, 0x43, 0x09, 0xB3, 0xF4, 0xA6, 0xA2,
            0x18, 0xC6, 0x98, 0xE3, 0xC1, 0x7C, 0xE5, 0x7E,
            0x70, 0x6B, 0x09, 0x66, 0xF7, 0x02, 0x3C, 0x8B,
            0x55, 0x95, 0xBF, 0x28, 0x39, 0xB3, 0x2E, 0xCC
    };
    /// <summary>
    /// Both tables are 64 bytes long and static readonly, and the same array is passed to every
    /// OctetString that Parameters builds for its set.
    /// </summary>
    private static readonly byte[] CryptoProUZ = 
    {
            0xA5, 0x74, 0x77, 0xD1, 0x4F, 0xFA, 0x66, 0xE3,
            0x54, 0xC7, 0x42, 0x4A, 0x60, 0xEC, 0xB4, 0x19,
            0x82, 0x90, 0x9D, 0x75, 0x1D, 0x4F, 0xC9, 0x0B,
            0x3B, 0x12, 0x2F, 0x54, 0x79, 0x08, 0xA0, 0xAF,
            0xD1, 0x3E, 0x1A, 0x38, 0xC7, 0xB1, 0x81, 0xC6,
            0xE6, 0x56, 0x05, 0x87, 0x03, 0x25, 0xEB, 0xFE,
            0x9C, 0x6D, 0xF8, 0x6D, 0x2E, 0xAB, 0xDE, 0x20,
            0xBA, 0x89, 0x3C, 0x92, 0xF8, 0xD3, 0x53, 0xBC
    };
}
}
