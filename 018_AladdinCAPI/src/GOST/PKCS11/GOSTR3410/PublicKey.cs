using System;
using System.Runtime.ExceptionServices;

using Aladdin;
using Aladdin.ASN1;
using Aladdin.Math;
using Aladdin.CAPI.PKCS11;
using G = Aladdin.CAPI.GOST.GOSTR3410;

using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.GOST.PKCS11.GOSTR3410
{
    /// <summary>
    /// GOST R 34.10 public key read from token attributes.
    /// </summary>
    class PublicKey : CAPI.PKCS11.PublicKey, G.IPublicKey
    {
        // идентификатор области параметров
        private String curveOID;

        // идентификатор алгоритма хэширования
        private String hashOID;

        // открытый ключ
        private BigInteger qx, qy;

        // конструктор
        public PublicKey(IKeyFactory keyFactory, CAPI.PKCS11.Key key) : base(keyFactory, key)
        {
            // If any step fails, the flag stays false and the finally block disposes the partly
            // built key.
            bool success = false;

            try
            {
                // получить атрибуты ключа
                Byte[] encodedCurveOID = key.GetAttribute(Const.CKA_GOSTR3410_PARAMS); 
                // The curve and hash parameters are stored as DER-encoded OIDs.
                Byte[] encodedHashOID  = key.GetAttribute(Const.CKA_GOSTR3411_PARAMS); 
                // CKA_VALUE holds X and then Y, 32 bytes each, in little-endian order.
                Byte[] encodedKeyData  = key.GetAttribute(Const.CKA_VALUE);

                // проверить длину данных
                if (encodedKeyData != null && encodedKeyData.Length != 64)
                    throw new PKCS11Exception(Const.CKR_ATTRIBUTE_VALUE_INVALID);

                // получить идентификатор области параметров
                ObjectIdentifier curveOID = new ObjectIdentifier(
                    Encodable.Decode(encodedCurveOID)
                );
                // Only the dotted OID string is kept.
                this.curveOID = curveOID.Value;

                // получить идентификатор алгоритма хэширования
                ObjectIdentifier hashOID = new ObjectIdentifier(
                    Encodable.Decode(encodedHashOID)
                );
                this.hashOID = hashOID.Value;

                // получить x-координату открытого ключа
                Byte[] encodedX = new Byte[32];
                // Bytes 0 to 31 hold X; bytes 32 to 63 hold Y.
                Array.Copy(encodedKeyData, 0, encodedX, 0, 32);

                // получить y-координату открытого ключа
                Byte[] encodedY = new Byte[32];
                // A null CKA_VALUE passes the length check but fails here.
                Array.Copy(encodedKeyData, 32, encodedY, 0, 32);

                // перевернуть данные
                Array.Reverse(encodedX); qx = new BigInteger(1, encodedX);

                // перевернуть данные
                Array.Reverse(encodedY); qy = new BigInteger(1, encodedY);

                // для корректного закрытия
                success = true;
            }
            // при ошибке закрыть ключ
            finally { if (!success) Dispose(true); }
        }

        // идентификатор области параметров
        public     String CurveOID { get { return curveOID; }}
        
        // идентификатор алгоритма хэширования
        public     String HashOID  { get { return hashOID; }}

        // компоненты открытого ключа
        public virtual BigInteger QX { get { return qx; }}
        /// <summary>
        /// Both coordinates are built as positive integers after reversal to big-endian. For
        /// example, the bytes 01 00 …00 give qx = 1.
        /// </summary>
        public virtual BigInteger QY { get { return qy; }}

        // закрыть ключ
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // передать управление дальше
            base.Dispose(disposing);
        }
    }
}
