/*
 * Models the four-field ASN.1 sequence of GOST 28147-89 parameters: substitution table, mode,
 * shift-bit count and key-meshing algorithm, each read back by position through the indexer.
 * Parameters builds a value for a known parameter-set OID from the matching Encrypt class
 * (EncryptTest, EncryptA to EncryptD, EncryptZ).
 */
using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.ASN1.GOST.NortaVio
{
/// <summary>
/// Набор параметров ГОСТ 28147-89 (Gost28147-89-ParamSetParameters, RFC 4357).
/// </summary>
public class GOST28147ParamSet : Sequence
{
    // Структура данных
    private static readonly Item[] info = new Item[]
    {
        new Item(ObjectCreator<OctetString        >.Factory(), TypeUse.Normal),
        new Item(ObjectCreator<Integer            >.Factory(), TypeUse.Normal),
        new Item(ObjectCreator<Integer            >.Factory(), TypeUse.Normal),
        new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Normal)
    };
    // Конструкторы
    public GOST28147ParamSet(IEncodable encodable) : base(encodable, info) {}
    /// <summary>
    /// Arguments go in the same order as info, so eUZ lands at index 0, mode at 1, shiftBits at 2
    /// and keyMeshing at 3.
    /// </summary>
    public GOST28147ParamSet(OctetString eUZ, Integer mode, Integer shiftBits, 
        AlgorithmIdentifier keyMeshing) : base(info, new IEncodable[] { eUZ, mode, shiftBits, keyMeshing }) {}

    // таблица подстановок, режим и алгоритм разнообразия ключа
    public OctetString         EUZ        { get { return (OctetString        )this[0]; } }
    public Integer             Mode       { get { return (Integer            )this[1]; } }
    /// <summary>
    /// Index 3 holds key meshing; index 2, the shift-bit count, is passed over by these accessors.
    /// </summary>
    public AlgorithmIdentifier KeyMeshing { get { return (AlgorithmIdentifier)this[3]; } }

    // Параметры по идентификатору набора
    public static GOST28147ParamSet Parameters(string oid)
    {
        // OIDs are matched as exact strings. The .0 set gets a shift count of 8 and the other five
        // get 64; any other string throws NotSupportedException.
        switch (oid)
        {
        case "1.2.643.2.2.31.0"   : return new GOST28147ParamSet(new OctetString(EncryptTest.EUZ), 
            new Integer((int)EncryptTest.Mode), new Integer(8), EncryptTest.KeyMeshing); 
        case "1.2.643.2.2.31.1"   : return new GOST28147ParamSet(new OctetString(EncryptA.EUZ), 
            new Integer((int)EncryptA.Mode), new Integer(64), EncryptA.KeyMeshing); 
        case "1.2.643.2.2.31.2"   : return new GOST28147ParamSet(new OctetString(EncryptB.EUZ), 
            new Integer((int)EncryptB.Mode), new Integer(64), EncryptB.KeyMeshing); 
        case "1.2.643.2.2.31.3"   : return new GOST28147ParamSet(new OctetString(EncryptC.EUZ), 
            new Integer((int)EncryptC.Mode), new Integer(64), EncryptC.KeyMeshing); 
        case "1.2.643.2.2.31.4"   : return new GOST28147ParamSet(new OctetString(EncryptD.EUZ), 
            new Integer((int)EncryptD.Mode), new Integer(64), EncryptD.KeyMeshing); 
        // This is the only OID outside the 1.2.643.2.2.31 arc, and it takes its values from
        // EncryptZ.
        case "1.2.643.7.1.2.5.1.1": return new GOST28147ParamSet(new OctetString(EncryptZ.EUZ), 
            new Integer((int)EncryptZ.Mode), new Integer(64), EncryptZ.KeyMeshing); 
        }
        // неизвестный набор параметров
        throw new NotSupportedException();
    }
}
}
