using System;
using Aladdin.CAPI;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOSTR3411
{
    /// <summary>
    /// HMAC over the 256-bit GOST R 34.11-2012 hash; accepts keys of any length, so KeySizes is
    /// empty and KeySize is -1.
    /// </summary>
    public class Hmac3411_12_256 : Aladdin.CAPI.CSP.Mac
    {
        public Hmac3411_12_256(Aladdin.CAPI.CSP.ContextHandle hContext) : base(hContext) {}

        #region MAC Members
 
        public override int HashSize
        {
            get { return 32; }
        }

        public override int KeySize
        {
            get { return -1; }
        }

        public override int[] KeySizes
        {
            get { return new int[] {}; }
        }

        /// <summary>
        /// The key data is first brought to 32 bytes and then imported through the block engine as
        /// a secret key with the given parameter set.
        /// </summary>
        public override Aladdin.CAPI.CSP.KeyHandle ConstructKey(byte[] key)
        {
            // идентификатор набора параметров
            string paramNameId = "1.2.643.7.1.2.5.1.1";

            // сформировать ключ MAC из ключа данных
            return GOST28147.BlockEngine.ConstructKey(hContext, DeriveKey(key), paramNameId);
        }

        public override Aladdin.CAPI.CSP.HashHandle Construct(Aladdin.CAPI.CSP.KeyHandle hKey)
        {
            // создать объект HMAC
            return hContext.CreateHash(32820, hKey, 0);
        }

        /// <summary>
        /// A 32-byte key is returned unchanged, a shorter one is only zero-padded to 32 bytes (as
        /// HMAC pads a key no longer than its block); a longer key is hashed to 32 bytes.
        /// </summary>
        private byte[] DeriveKey(byte[] keyData)
        {
            // сформировать 256 битный ключ
            byte[] keyBits = new byte[32];

            // при совпадении размера вернуть ключ
            if (keyData.Length == keyBits.Length) return keyData;

            // в зависимости от длины
            if (keyData.Length <= keyBits.Length)
            {
                // A shorter key is only zero-padded to 32 bytes, not hashed, e.g. 20 bytes become 20
                // key bytes and 12 zeros.
                Buffer.BlockCopy(keyData, 0, keyBits, 0, keyData.Length);
                return keyBits;
            }
            else keyBits = (byte[])keyData.Clone();

            // захэшировать ключ
            Hash_12_256 hash = new Hash_12_256(hContext);

            hash.Init();
            hash.Update(keyBits, 0, keyBits.Length);
            // The digest is written back into keyBits; for a longer key the buffer still has its
            // original length, and Resize then cuts it to the 32 hashed bytes.
            hash.Finish(keyBits, 0);

            Array.Resize(ref keyBits, 32);

            return keyBits;
        }

        #endregion    
    }
}
