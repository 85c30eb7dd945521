/*
 * Chooses GOST R 34.10 key factories and supplies default attribute values for keys read from a
 * smart card. One GetKeyFactory defers to the NortaVio factory singleton for a full algorithm
 * identifier, and the other picks a factory class by hash OID. PubKeyAttrs and PrivKeyAttrs pair
 * an attribute-type list with a defaults array of the same length.
 */
using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI.PKCS11;
using G = Aladdin.CAPI.GOST.NortaVio;

namespace Aladdin.CAPI.GOST.PKCS11
{
    ///////////////////////////////////////////////////////////////////////////
    // Фабрики ключей ГОСТ Р 34.10 по параметрам

    public static class KeyParamFactory
    {
        // фабрика ключей по параметрам алгоритма
        public static IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters)
        {
            return G.Factory.Instance.GetKeyFactory(parameters);
        }
        // фабрика ключей по идентификаторам кривой и хэширования
        public static IKeyFactory GetKeyFactory(string curveOID, string hashOID)
        {
            // Only this exact hash OID string selects KeyFactory_12_256; any other value, null
            // included, falls through to the general KeyFactory.
            if (hashOID == "1.2.643.7.1.1.2.2") return new G.GOSTR3410.KeyFactory_12_256(curveOID, hashOID);

            return new G.GOSTR3410.KeyFactory(curveOID, hashOID);
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Атрибуты ключей ГОСТ Р 34.10, читаемые со смарт-карты; без параметров
    // хэширования берутся параметры по умолчанию (1.2.643.2.2.30.1)

    public class PubKeyAttrs
    {
        public uint[] AttrTypes { get { return new uint[] { Const.CKA_GOSTR3410_PARAMS, Const.CKA_GOSTR3411_PARAMS, Const.CKA_VALUE }; } }

        public byte[][] GetPubKeyAttrs(SessionObject obj)
        {
            // Entry i is the default for AttrTypes[i]. Only the hash-parameter slot holds a value,
            // the DER encoding of the fixed OID; the parameter and value slots are null.
            return new byte[][] { null, new ObjectIdentifier("1.2.643.2.2.30.1").Encoded, null };
        }
    }
    public class PrivKeyAttrs
    {
        public uint[] AttrTypes { get { return new uint[] { Const.CKA_GOSTR3410_PARAMS, Const.CKA_GOSTR3411_PARAMS }; } }

        public byte[][] GetPrivKeyAttrs(SessionObject obj)
        {
            // Same positional alignment as the public-key version, one entry shorter because
            // CKA_VALUE is not requested.
            return new byte[][] { null, new ObjectIdentifier("1.2.643.2.2.30.1").Encoded };
        }
    }
}
