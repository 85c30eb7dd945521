/*
 * Wraps the HMAC mechanisms for the two GOST R 34.11 hash variants on a token. Each passes the
 * DER-encoded parameter OID to the base and reports a 32-byte result and a 32-byte key.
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
    // ГОСТ Р 3411 HMAC
    public class Mac : CAPI.PKCS11.Mac
    {
        // конструктор
        public Mac(Token token, String paramsOID) 
            : base(token, Const.CKM_GOSTR3411_HMAC, GetParameters(paramsOID)) {}

        /// <summary>
        /// Static so that it can be evaluated in the base-constructor argument list.
        /// </summary>
        private static Byte[] GetParameters(String paramsOID)
        {
            return new ObjectIdentifier(paramsOID).Encoded;
        }

        // размер хэш-значения
        public override Int32 HashSize
        {
            get { return 32; }
        }
        
        // размер ключа
        public override Int32 KeySize
        {
            // KeySize is 32; the inherited KeySizes wraps it as the single allowed size {32}.
            get { return 32; }
        }
    }

    /// <summary>
    /// Differs from Mac only in its mechanism, CKM_GOSTR3411_12_256_HMAC.
    /// </summary>
    public class Mac_34_11_2012_256 : CAPI.PKCS11.Mac
    {
        // конструктор
        public Mac_34_11_2012_256(Token token, String paramsOID) 
            : base(token, Const.CKM_GOSTR3411_12_256_HMAC, GetParameters(paramsOID)) {}

        private static Byte[] GetParameters(String paramsOID)
        {
            return new ObjectIdentifier(paramsOID).Encoded;
        }

        // размер хэш-значения
        public override Int32 HashSize
        {
            get { return 32; }
        }

        // размер ключа
        public override Int32 KeySize
        {
            get { return 32; }
        }
    }
}
