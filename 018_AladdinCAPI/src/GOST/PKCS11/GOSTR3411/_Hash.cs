/*
 * Wraps two GOST R 34.11 hash mechanisms on a token, each passing the DER-encoded parameter OID as
 * its mechanism parameter. Both return 32-byte digests. The block is 32 bytes for CKM_GOSTR3411
 * and 64 bytes for CKM_GOSTR3411_12_256.
 */
using System;
using System.Runtime.ExceptionServices;

using Aladdin.CAPI;
using Aladdin.CAPI.GOST;
using Aladdin.CAPI.GOST.GOSTR3411;
using Aladdin.CAPI.PKCS11;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.GOST.NortaVio;


namespace Aladdin.CAPI.GOST.PKCS11.GOSTR3411 
{
    // ГОСТ Р 3411
    public class Hash : CAPI.PKCS11.Hash
    {
        // конструктор
        public Hash(Token token, String paramsOID) 
            : base(token, Const.CKM_GOSTR3411, GetParameters(paramsOID)) {}

        // параметры
        private static Byte[] GetParameters(String paramsOID)
        { 
            // Static so that it can run inside the base-constructor call.
            return new ObjectIdentifier(paramsOID).Encoded; 
        }

        // размер хэш-значения
        public override Int32 HashSize
        {
            get { return 32; }
        }
        
        // размер блока сообщения
        public override Int32 BlockSize
        {
            // The older mechanism reports a 32-byte block, half of the 64 reported by
            // Hash_34_11_2012_256.
            get { return 32; }
        }
    }

    /// <summary>
    /// Same structure as Hash, but over CKM_GOSTR3411_12_256, which differs only in the block size
    /// it reports.
    /// </summary>
    public class Hash_34_11_2012_256 : CAPI.PKCS11.Hash
    {
        // конструктор
        public Hash_34_11_2012_256(Token token, String paramsOID) 
            : base(token, Const.CKM_GOSTR3411_12_256, GetParameters(paramsOID)) {}

        // параметры
        private static Byte[] GetParameters(String paramsOID)
        {
            return new ObjectIdentifier(paramsOID).Encoded;
        }

        // размер хэш-значения
        public override Int32 HashSize
        {
            get { return 32; }
        }

        // размер блока сообщения
        public override Int32 BlockSize
        {
            // The message block for this hash is 64 bytes.
            get { return 64; }
        }
    }
}
