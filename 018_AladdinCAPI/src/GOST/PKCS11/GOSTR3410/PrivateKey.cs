/*
 * Wraps a GOST R 34.10 private key object held by a token and reads its parameters once, in the
 * constructor. The curve and hash OIDs come from encoded OID attributes. The secret value, when
 * the token returns it, must be 32 little-endian bytes, which are reversed into the big-endian
 * magnitude for d. If the value is absent, D throws CKR_KEY_UNEXTRACTABLE instead of returning a
 * value. Any exception during construction disposes the key before it propagates.
 */
using System;
using System.Runtime.ExceptionServices;

using Aladdin;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS8;

using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.ASN1.GOST.NortaVio;

using Aladdin.Math;

using Aladdin.CAPI;
using Aladdin.CAPI.GOST;
using P = Aladdin.CAPI.PKCS11;
using G = Aladdin.CAPI.GOST.GOSTR3410;


namespace Aladdin.CAPI.GOST.PKCS11.GOSTR3410
{
    class PrivateKey : P.PrivateKey, G.IPrivateKey
    {
        // идентификатор области параметров
        private String curveOID;

        // идентификатор алгоритма хэширования
        private String hashOID;

        // секретный ключ
        private BigInteger d;

        // конструктор
        public PrivateKey(
            P.BaseProvider provider, IKeyFactory keyFactory, P.Key key, P.Container container) : 
                base(provider, keyFactory, key, container)
        {
            // Stays false until every attribute is parsed; the finally block uses it to release
            // the key on failure.
            bool success = false;

            // Byte order example: a value of 01 followed by 31 zero bytes reverses to 31 zeros
            // then 01, so d = 1.
            try 
            {
                // получить атрибуты ключа
                Byte[] encodedCurveOID = key.GetAttribute(P.Const.CKA_GOSTR3410_PARAMS); 
                Byte[] encodedHashOID  = key.GetAttribute(P.Const.CKA_GOSTR3411_PARAMS); 
                // A null value is accepted and means the secret is not available; any length other
                // than 32 bytes is rejected.
                Byte[] encodedKeyData  = key.GetAttribute(P.Const.CKA_VALUE);

                // проверить длину данных
                if (encodedKeyData != null && encodedKeyData.Length != 32)
                    throw new P.PKCS11Exception(P.Const.CKR_ATTRIBUTE_VALUE_INVALID);

                // получить идентификатор области параметров
                ObjectIdentifier curveOID = new ObjectIdentifier(Encodable.Decode(encodedCurveOID));

                // Stored as the OID value string that CurveOID returns.
                this.curveOID = curveOID.Value;

                // получить идентификатор алгоритма хэширования
                ObjectIdentifier hashOID = new ObjectIdentifier(Encodable.Decode(encodedHashOID));
                
                this.hashOID = hashOID.Value;

                // проверить наличие значения ключа
                if (encodedKeyData != null && encodedKeyData.Length == 32)
                {
                    // выделить память для хранения ключа
                    Byte[] encodedD = new Byte[32]; Array.Copy(encodedKeyData, 0, encodedD, 0, 32);

                    // перевернуть данные
                    Array.Reverse(encodedD); d = new BigInteger(1, encodedD);
                }
                // для корректного закрытия
                success = true;
            }
            // закрыть ключ при ошибке
            finally { if (!success) Dispose(true); }
        }

        // идентификатор области параметров
        public String CurveOID { get { return curveOID; }}
        
        // идентификатор алгоритма хэширования
        public String HashOID { get { return hashOID; }}

        // секретный ключ
        public virtual BigInteger D
        {
            get
            {
                // d is null only when the token gave no CKA_VALUE.
                if (d != null) return d;

                // запретить извлечение
                throw new P.PKCS11Exception(P.Const.CKR_KEY_UNEXTRACTABLE);
            }
        }

        // закрыть ключ
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // передать управление дальше
            base.Dispose(disposing);
        }
    }
}
