/*
 * Provides two IKeyWrap implementations. CipherKeyWrap encrypts the raw key bytes with any ICipher
 * through Crypto.EncryptData and Crypto.DecryptData. WrapSMIME builds a block-aligned buffer
 * holding a length byte, three complemented check bytes, the key and random padding, then runs CBC
 * passes over it with a block engine and a fixed IV. Both report key sizes from the wrapped cipher
 * or engine and rebuild keys with Key.FromBinary. Fields are set only in the constructors.
 */
using System;
using PostSharp;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI
{
    #region CipherKeyWrap

    public class CipherKeyWrap : IKeyWrap {

        #region Constructor / Destructor

        [PublicAspect] public CipherKeyWrap(ICipher cipher)
        {
            this.cipher = cipher;
        }

        #endregion
        #region IKeyWrap Members

        public int KeySize
        {
            get { return cipher.KeySize; }
        }

        public int[] KeySizes
        {
            get { return cipher.KeySizes; }
        }

        [PublicAspect] public byte[] EncryptKey(IRand rand, IKey key, IKey CEK)
        {
            // Key material must be readable; a null Value is rejected before the cipher is
            // touched.
            if (CEK.Value == null) throw new UnextractableKeyException();
            var encryptedKey = Crypto.EncryptData(cipher, key, CEK.Value, 0, CEK.Value.Length);
		    return encryptedKey;
        }

        [PublicAspect] public IKey DecryptKey(IKey key, byte[] wrappedCEK)
        {
            // The whole wrapped array is decrypted and the resulting bytes become the key.
            var decryptedKey = Crypto.DecryptData(cipher, key, wrappedCEK, 0, wrappedCEK.Length);
			return Key.FromBinary(decryptedKey);
        }

        #endregion
        #region Implementation

        private ICipher cipher;

        #endregion
    }

    #endregion
    #region WrapSMIME

    public class WrapSMIME : IKeyWrap {

        #region Constructor / Destructor

        [PublicAspect] public WrapSMIME(IBlockEngine blockEngine, byte[] iv)
        {
            this.blockEngine = blockEngine; this.iv = iv;
        }

        #endregion
        #region IKeyWrap Members

        public int KeySize
        {
            [PublicAspect] get { return blockEngine.KeySize; }
        }

        public int[] KeySizes
        {
            [PublicAspect] get { return blockEngine.KeySizes; }
        }

        [PublicAspect] public byte[] EncryptKey(IRand rand, IKey key, IKey wrappedKey)
        {
            var wrapped = wrappedKey.Value;
            if (wrapped == null) throw new UnextractableKeyException();
            var blockSize = blockEngine.BlockSize;
            // At least three key bytes are needed, because bytes 1 to 3 of the header hold their
            // complements.
            if (wrapped.Length < 3) throw new InvalidKeyTypeException();
            // Rounds the 4-byte header plus key up to whole blocks. For example, blockSize 8 and a
            // 16-byte key give (4+16+7)/8*8 = 24.
            var length = (4 + wrapped.Length + blockSize - 1) / blockSize * blockSize;
            // A single block is widened to two, so a 3-byte key with blockSize 8 yields 16 bytes.
            // DecryptKey rejects anything shorter than two blocks.
            var encryptedKey = new byte[length == blockSize ? length + blockSize : length];
            // The key length is stored in one byte, followed by the bitwise complements of the
            // first three key bytes.
            encryptedKey[0] = (byte)wrapped.Length;
            encryptedKey[1] = (byte)~wrapped[0];
            encryptedKey[2] = (byte)~wrapped[1];
            encryptedKey[3] = (byte)~wrapped[2];
            Array.Copy(wrapped, 0, encryptedKey, 4, wrapped.Length);
            // Everything after the key is filled with random padding.
            rand.Generate(encryptedKey, 4 + wrapped.Length, encryptedKey.Length - 4 - wrapped.Length);
            var transform = new EncryptionCBC(blockEngine, key, iv);
            transform.Init();
            // The whole buffer goes in place through Transform and then through Finish on the same
            // transform object.
            transform.Transform(encryptedKey, 0, encryptedKey.Length, encryptedKey, 0);
            transform.Finish(encryptedKey, 0, encryptedKey.Length, encryptedKey, 0);
			return encryptedKey;
        }

        [PublicAspect] public IKey DecryptKey(IKey key, byte[] wrappedCEK)
        {
            var blockSize = blockEngine.BlockSize;
            var iv2 = new byte[blockSize];
            // The input must be whole blocks and at least two of them, matching what EncryptKey
            // produces.
            if (wrappedCEK.Length % blockSize != 0 || wrappedCEK.Length < blockSize * 2) throw new System.IO.InvalidDataException();
            // The input is cloned so the in-place decryption below leaves the caller's array
            // untouched.
            wrappedCEK = (byte[])wrappedCEK.Clone();
            Array.Copy(wrappedCEK, 0, iv2, 0, blockSize);
            // The first step decrypts every block after the first, using the first ciphertext
            // block as the IV.
            var transform = new DecryptionCBC(blockEngine, key, iv2);
            transform.Init();
            transform.Finish(wrappedCEK, blockSize, wrappedCEK.Length - blockSize, wrappedCEK, blockSize);
            // The now-decrypted last block serves as the IV for decrypting the first block on its
            // own.
            Array.Copy(wrappedCEK, wrappedCEK.Length - blockSize, iv2, 0, blockSize);
            transform = new DecryptionCBC(blockEngine, key, iv2);
            transform.Init();
            transform.Finish(wrappedCEK, 0, blockSize, wrappedCEK, 0);
            // Finally the whole buffer is decrypted with the configured IV, which recovers the
            // header, key and padding.
            transform = new DecryptionCBC(blockEngine, key, iv);
            transform.Init();
            transform.Finish(wrappedCEK, 0, wrappedCEK.Length, wrappedCEK, 0);
            // The length must be at least 3 and fit after the 4-byte header. Each check byte must
            // equal the complement of the matching key byte, otherwise the data is rejected.
            if (wrappedCEK[0] < 3 || wrappedCEK[0] > wrappedCEK.Length - 4) throw new System.IO.InvalidDataException();
            if (wrappedCEK[1] != (byte)~wrappedCEK[4]) throw new System.IO.InvalidDataException();
            if (wrappedCEK[2] != (byte)~wrappedCEK[5]) throw new System.IO.InvalidDataException();
            if (wrappedCEK[3] != (byte)~wrappedCEK[6]) throw new System.IO.InvalidDataException();
            var decryptedKey = new byte[wrappedCEK[0]];
            Array.Copy(wrappedCEK, 4, decryptedKey, 0, decryptedKey.Length);
			return Key.FromBinary(decryptedKey);
        }

        #endregion
        #region Implementation

        private IBlockEngine blockEngine;
        private byte[] iv;
        #endregion
    }

    #endregion
}
