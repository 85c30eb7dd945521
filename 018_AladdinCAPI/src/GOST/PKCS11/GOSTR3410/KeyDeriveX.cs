/*
 * Derives GOST 28147 keys from GOST R 34.10 key pairs with CKM_GOSTR3410_DERIVE on a token.
 * Generate ignores the public key and returns 8 fresh random bytes from rand. Attributes describes
 * the derived key as a GOST 28147 key with the encoded S-box OID.
 */
using System;
using System.Runtime.ExceptionServices;

using Aladdin;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.ASN1.GOST.NortaVio;

using Aladdin.CAPI;
using Aladdin.CAPI.GOST;
using Aladdin.CAPI.PKCS11;
using Attribute = Aladdin.CAPI.PKCS11.Attribute;

namespace Aladdin.CAPI.GOST.PKCS11.GOSTR3410
{
    public class KeyDeriveX : CAPI.PKCS11.KeyDeriveX
    {
        // конструктор
        public KeyDeriveX(Token token, String sboxOID, UInt32 kdf) : base(token, Const.CKM_GOSTR3410_DERIVE, null)
        {
            // The S-box OID is DER-encoded here so that each Attributes call reuses it; kdf is
            // stored as given.
            encodedOID = new Aladdin.ASN1.ObjectIdentifier(sboxOID).Encoded; this.kdf = kdf;
        }

        // закодированный идентификатор
        private Byte[] encodedOID;

        private UInt32 kdf;

        // сгенерировать случайные данные
        public override Byte[] Generate(IPublicKey publicKey, IRand rand)
        {
            // выделить память для случайных данных
            Byte[] secret = new Byte[8]; 
 
            // сформировать случайные данные
            rand.Generate(secret, 0, secret.Length);

            // вернуть результат
            return secret;
        }

        // атрибуты ключа
        protected override IAttribute[] Attributes
        {
            // Template for the derived key object: GOST 28147 key type plus the S-box parameters.
            get { return new IAttribute[]
            {
                new Attribute(Const.CKA_KEY_TYPE, Const.CKK_GOST28147),
                new Attribute(Const.CKA_GOST28147_PARAMS, encodedOID)
            }; }
        }
    }
}
