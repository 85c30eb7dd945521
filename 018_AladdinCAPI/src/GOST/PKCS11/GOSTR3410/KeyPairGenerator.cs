/*
 * Generates GOST R 34.10 key pairs on a token with CKM_GOSTR3410_KEY_PAIR_GEN. The constructor
 * DER-encodes the curve and hash OIDs into one attribute array. That array serves as both the
 * public and the private template. Generate insists on a container before passing the request to
 * the base generator.
 */
using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS10;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.ASN1.GOST.NortaVio;


using Aladdin.CAPI;
using Aladdin.CAPI.GOST;
using Aladdin.CAPI.GOST.GOSTR3410;

namespace Aladdin.CAPI.GOST.PKCS11.GOSTR3410
{
    public class KeyPairGenerator : CAPI.PKCS11.KeyPairGenerator
    {
        // конструктор
        public KeyPairGenerator(CAPI.PKCS11.Token token, String curveOID, String hashOID, PasswordCallback callback)
            : base(token, CAPI.PKCS11.Const.CKM_GOSTR3410_KEY_PAIR_GEN, null)
        {
            // CKA_GOSTR3410_PARAMS carries the curve OID and CKA_GOSTR3411_PARAMS the hash OID,
            // both as encoded OID bytes.
            attributes = new CAPI.PKCS11.IAttribute[] {
                new CAPI.PKCS11.Attribute(CAPI.PKCS11.Const.CKA_GOSTR3410_PARAMS, new ObjectIdentifier(curveOID).Encoded),
                new CAPI.PKCS11.Attribute(CAPI.PKCS11.Const.CKA_GOSTR3411_PARAMS, new ObjectIdentifier(hashOID ).Encoded)
            };
            this.callback = callback;
        }

        // параметры по умолчанию
        private CAPI.PKCS11.IAttribute[] attributes;

        // функция обратного вызова
        private PasswordCallback callback;

        // генерация ключей с контролем
        public override Byte[] Generate(
            KeyUsage                     keyUsage, 
            KeyFlags                     keyFlags,
            Container                    container, 
            out IPublicKey               publicKey,
            out IPrivateKey              privateKey)
        {
            // Without a container no key is made. With no callback the call fails as not logged
            // in; otherwise it fails with ArgumentNullException carrying a localized message.
            if (container == null)
            {
                if (callback == null)
                    throw new CAPI.PKCS11.PKCS11Exception(CAPI.PKCS11.Const.CKR_USER_NOT_LOGGED_IN);

                throw new ArgumentNullException(
                    CAPI.PKCS11.Localizator.GetString("E_NULL_CONTAINER")
                );
            }

            // выполнить генерацию ключей
            return base.Generate(keyUsage, keyFlags, container, out publicKey, out privateKey);            
        }
        
        protected override CAPI.PKCS11.IAttribute[] PublicAttributes 
        { 
            // Same array instance as PrivateAttributes, so both halves of the pair get the same
            // curve and hash parameters.
            get { return attributes; }
        }
        protected override CAPI.PKCS11.IAttribute[] PrivateAttributes
        {
            get { return attributes; }
        }
    }
}
