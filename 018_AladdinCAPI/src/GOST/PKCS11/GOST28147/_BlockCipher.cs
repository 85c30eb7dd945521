/*
 * Adapts GOST 28147 mechanisms on a PKCS#11 token to the library's cipher, MAC and key-wrap
 * interfaces. Each token-backed class DER-encodes the S-box OID once in its constructor. It then
 * returns that OID, with the GOST 28147 key type, as the attribute template its base class uses
 * for key objects. Sizes are fixed at an 8-byte block, a 32-byte key and a 4-byte MAC.
 * KeyDiversify and KeyDiversifyWrap inherit generic algorithms and only supply token-backed
 * ciphers, MACs and diversified keys. KeyWrap frames its output as an 8-byte UKM followed by the
 * bytes from the token wrap.
 */
using System;
using System.Runtime.ExceptionServices;

using Aladdin.ASN1.GOST.NortaVio;

using Aladdin.CAPI.GOST.GOST28147;
using Aladdin.CAPI.PKCS11;
using G = Aladdin.CAPI.GOST.NortaVio;
using Attribute = Aladdin.CAPI.PKCS11.Attribute;

namespace Aladdin.CAPI.GOST.PKCS11.GOST28147
{
    /// <summary>
    /// Simple-replacement mode: the base gets a null IV, unlike BlockCipher, which passes the
    /// caller's IV through.
    /// </summary>
    public class BlockCipherECB : CAPI.PKCS11.Cipher
    {
        // конструктор
        public BlockCipherECB(Token token, String sboxOID) : base(token, Const.CKM_GOST28147_ECB, null)
        {
            // Encoded once here; every KeyAttributes call reuses the same byte array.
            encodedOID = new Aladdin.ASN1.ObjectIdentifier(sboxOID).Encoded;
        }

        private Byte[] encodedOID;
        
        public override IAttribute[] KeyAttributes
        {
            // Builds a fresh array on each call, but every array shares the one encodedOID buffer.
            get { return new IAttribute[]
            {
                new Attribute(Const.CKA_KEY_TYPE, Const.CKK_GOST28147),
                new Attribute(Const.CKA_GOST28147_PARAMS, encodedOID)
            }; }
        }

        public override Int32 BlockSize
        {
            // GOST 28147 works on 64-bit blocks, so 8 bytes.
            get { return 8; }
        }

        public override Int32 KeySize
        {
            // Keys are 256 bits, hence 32 bytes; every class here reports the same value.
            get { return 32; }
        }
    }

    /// <summary>
    /// Token mechanism CKM_GOST28147 with the caller's IV; block and key sizes match
    /// BlockCipherECB.
    /// </summary>
    public class BlockCipher : CAPI.PKCS11.Cipher
    {
        // конструктор
        public BlockCipher(Token token, String sboxOID, Byte[] iv) : base(token, Const.CKM_GOST28147, iv)
        {
            encodedOID = new Aladdin.ASN1.ObjectIdentifier(sboxOID).Encoded;
        }

        private Byte[] encodedOID;
        
        public override IAttribute[] KeyAttributes
        {
            get { return new IAttribute[]
            {
                new Attribute(Const.CKA_KEY_TYPE, Const.CKK_GOST28147),
                new Attribute(Const.CKA_GOST28147_PARAMS, encodedOID)
            }; }
        }

        public override Int32 BlockSize
        {
            get { return 8; }
        }

        public override Int32 KeySize
        {
            get { return 32; }
        }
    }

    /// <summary>
    /// Imitation-protection MAC over CKM_GOST28147_MAC; the IV is handed to the base as the
    /// mechanism parameter.
    /// </summary>
    public class Imito : CAPI.PKCS11.Mac
    {
        // конструктор
        public Imito(Token token, String sboxOID, Byte[] iv) : base(token, Const.CKM_GOST28147_MAC, iv)
        {
            encodedOID = new Aladdin.ASN1.ObjectIdentifier(sboxOID).Encoded;
        }

        private Byte[] encodedOID;
        
        protected override IAttribute[] KeyAttributes
        {
            get { return new IAttribute[]
            {
                new Attribute(Const.CKA_KEY_TYPE, Const.CKK_GOST28147),
                new Attribute(Const.CKA_GOST28147_PARAMS, encodedOID)
            }; }
        }

        public override Int32 HashSize
        {
            // The MAC result is 4 bytes (32 bits).
            get { return 4; }
        }

        public override Int32 KeySize
        {
            get { return 32; }
        }
    }

    /// <summary>
    /// Wraps keys with the ECB mechanism and no IV. KeyAttributes and Attributes return identical
    /// templates: the GOST 28147 key type plus the S-box OID.
    /// </summary>
    public class CipherKeyWrapECB : CAPI.PKCS11.KeyWrap
    {
        // конструктор
        public CipherKeyWrapECB(Token token, String sboxOID) : base(token, Const.CKM_GOST28147_ECB, null)
        {
            encodedOID = new Aladdin.ASN1.ObjectIdentifier(sboxOID).Encoded;
        }

        private Byte[] encodedOID;
        
        protected override IAttribute[] KeyAttributes
        {
            get { return new IAttribute[]
            {
                new Attribute(Const.CKA_KEY_TYPE, Const.CKK_GOST28147),
                new Attribute(Const.CKA_GOST28147_PARAMS, encodedOID)
            }; }
        }

        protected override IAttribute[] Attributes
        {
            get { return new IAttribute[]
            {
                new Attribute(Const.CKA_KEY_TYPE, Const.CKK_GOST28147),
                new Attribute(Const.CKA_GOST28147_PARAMS, encodedOID)
            }; }
        }

        public override Int32 KeySize
        {
            get { return 32; }
        }
    }

    /// <summary>
    /// Same as CipherKeyWrapECB, but over CKM_GOST28147 with a caller-supplied IV.
    /// </summary>
    public class CipherKeyWrap : CAPI.PKCS11.KeyWrap
    {
        // конструктор
        public CipherKeyWrap(Token token, String sboxOID, Byte[] iv) : base(token, Const.CKM_GOST28147, iv)
        {
            encodedOID = new Aladdin.ASN1.ObjectIdentifier(sboxOID).Encoded;
        }

        private Byte[] encodedOID;
        
        protected override IAttribute[] KeyAttributes
        {
            get { return new IAttribute[]
            {
                new Attribute(Const.CKA_KEY_TYPE, Const.CKK_GOST28147),
                new Attribute(Const.CKA_GOST28147_PARAMS, encodedOID)
            }; }
        }

        protected override IAttribute[] Attributes
        {
            get { return new IAttribute[]
            {
                new Attribute(Const.CKA_KEY_TYPE, Const.CKK_GOST28147),
                new Attribute(Const.CKA_GOST28147_PARAMS, encodedOID)
            }; }
        }

        public override Int32 KeySize
        {
            get { return 32; }
        }
    }

    /// <summary>
    /// Reuses the generic diversification algorithm, swapping in a token-backed BlockCipher so the
    /// cipher steps run on the token.
    /// </summary>
    public class KeyDiversify : G.GOST28147.KeyDiversify 
    {
        protected Token token;

        public KeyDiversify(Token token, String sboxOID, Byte[] ukm)
            : base(sboxOID, ukm)
        {
	        this.token = token;
        }

        /// <summary>
        /// Each call creates a new BlockCipher bound to the stored token.
        /// </summary>
        protected override ICipher GetCipher(String sboxOID, Byte[] iv)
        {
	        return new BlockCipher(token, sboxOID, iv);
        }
    }

    /// <summary>
    /// CKM_GOST28147_KEY_WRAP with an 8-byte UKM framed into the output. EncryptKey fills bytes 0–7
    /// with the UKM in parameters, drawing 8 random bytes first when the constructor got a null
    /// ukm, then copies the token's result from byte 8 on. DecryptKey requires exactly 44 bytes and
    /// checks the first 8 against parameters when those are set, adopting them otherwise. It then
    /// hands bytes 8–43 to the token. Example: a 44-byte input yields a UKM from bytes 0–7 and a
    /// 36-byte wrapped key.
    /// </summary>
    public class KeyWrap : CAPI.PKCS11.KeyWrap
    {
        // конструктор
        public KeyWrap(Token token, String sboxOID, Byte[] ukm) : base(token, Const.CKM_GOST28147_KEY_WRAP, ukm)
        {
            // The ukm argument is kept apart from parameters; EncryptKey tests it, not parameters,
            // to decide whether to generate a fresh UKM.
            encodedOID = new Aladdin.ASN1.ObjectIdentifier(sboxOID).Encoded; this.ukm = ukm;
        }

        private Byte[] encodedOID;
        
        private Byte[] ukm;

        protected override IAttribute[] KeyAttributes
        {
            get { return new IAttribute[]
            {
                new Attribute(Const.CKA_KEY_TYPE, Const.CKK_GOST28147),
                new Attribute(Const.CKA_GOST28147_PARAMS, encodedOID)
            }; }
        }

        protected override IAttribute[] Attributes
        {
            get { return new IAttribute[]
            {
                new Attribute(Const.CKA_KEY_TYPE, Const.CKK_GOST28147),
                new Attribute(Const.CKA_GOST28147_PARAMS, encodedOID)
            }; }
        }

        public override Int32 KeySize
        {
            get { return 32; }
        }

        // зашифровать ключ на ключе
        public override Byte[] EncryptKey(IRand rand, IKey key, IKey CEK)
        {
            // закодированный ключ
            Byte[] encryptedKey = new Byte[44];

            // сгенерировать UKM
            if (ukm == null)
            {
                // выделить память для UKM
                parameters = new Byte[8];
            
                // сформировать случайные данные
                rand.Generate((Byte[])parameters, 0, 8);
            }

            // скопировать UKM
            Array.Copy((Byte[])parameters, 0, encryptedKey, 0, ((Byte[])parameters).Length);

            // зашифровать ключ
            Byte[] bytes = base.EncryptKey(rand, key, CEK);

            // скопировать ключ
            Array.Copy(bytes, 0, encryptedKey, 8, bytes.Length);

            // вернуть результат
            return encryptedKey;
        }

        // расшифровать ключ на ключе
        public override IKey DecryptKey(IKey key, Byte[] wrappedCEK)
        {
            // проверить длину данных
            if (wrappedCEK.Length != 44)
                throw new PKCS11Exception((uint)Const.CKR_WRAPPED_KEY_LEN_RANGE);

            // извлечь UKM
            Byte[] UKM = new Byte[8]; Array.Copy(wrappedCEK, 0, UKM, 0, 8);
       
            // проверить UKM
            if (parameters != null)
            {
                // сравнить UKM
                for (Int32 i = 0, n = UKM.Length; i < n; i++)
                {
                    // Any byte that differs rejects the input with CKR_WRAPPED_KEY_INVALID, so
                    // unwrapping proceeds only when the embedded UKM equals the expected one.
                    if (UKM[i] == ((Byte[])parameters)[i])
                        continue;
           
                    // бросить исключение
                    throw new PKCS11Exception(Const.CKR_WRAPPED_KEY_INVALID);
                }
            }
            else parameters = UKM;

            // закодированный ключ
            Byte[] encryptedKey = new Byte[36];

            // скопировать ключ
            Array.Copy(wrappedCEK, 8, encryptedKey, 0, 36);
            
            // расшифровать ключ
            return base.DecryptKey(key, encryptedKey);
        }
    }

    /// <summary>
    /// Generic diversify-then-wrap algorithm whose three building blocks each run on their own
    /// token: the ECB cipher, the imitation MAC and the key diversification.
    /// </summary>
    public class KeyDiversifyWrap : G.GOST28147.KeyDiversifyWrap
    {
        protected Token tokenCipher;
        protected Token tokenImito;
        protected Token tokenDerive;

        public KeyDiversifyWrap(Token tokenCipher, Token tokenImito, Token tokenDerive, String sboxOID, Byte[] ukm) :
            base(sboxOID, ukm)
        {
	        this.tokenCipher = tokenCipher;
	        this.tokenImito = tokenImito;
	        this.tokenDerive = tokenDerive;
        }

        protected override ICipher GetCipher(String sboxOID)
        {
            // ECB mode, so no IV is supplied.
            return new BlockCipherECB(this.tokenCipher, sboxOID);
        }

        protected override IMac GetImito(String sboxOID, Byte[] start)
        {
	        // start becomes the MAC's IV.
	        return new Imito(this.tokenImito, sboxOID, start);
        }

        /// <summary>
        /// Diversifies the key with the UKM on tokenDerive and asks for a 32-byte result, matching
        /// KeySize of the wrapping ciphers.
        /// </summary>
        protected override IKey DiversifyKey(String sboxOID, Byte[] ukm, IKey key)
        {
	        // выполнить диверсификацию ключа
	        return new KeyDiversify(tokenDerive, sboxOID, ukm).
                DeriveKey(key, 32);
        }
    }
}
