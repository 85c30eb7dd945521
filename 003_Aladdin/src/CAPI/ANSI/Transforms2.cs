/*
 * Adapts the .NET runtime RC2 and AES ciphers to the library's block cipher base by passing the
 * runtime factory method along with mode, padding, IV and key size. PBKDF1 derives a key by
 * hashing the password bytes followed by the salt, rehashing that digest for the remaining
 * iterations, and truncating the result to the requested size. Key sizes are counted in bytes
 * throughout.
 */
using System;
using System.Security.Cryptography;

namespace Aladdin.CAPI.ANSI
{
    /////////////////////////////////////////////////////////////////////
    // RC2

    public class RC2 : CAPI.ANSI.NET.BlockCipher
    {
        ////////////////////////////////////////////////////////////////
        // constructors

        [Aladdin.Logging.Public]
        internal RC2(
            CAPI.CipherMode 
            mode, CAPI.PaddingMode padding, 
            byte[] iv, int keySize) 
            : base(System.Security.Cryptography.RC2.Create, 
                mode, padding, iv, keySize)
        {
            // NET runtime
        }

        /// <summary>
        /// Passes a key size of 0 to the internal constructor, which leaves its meaning to the base
        /// class.
        /// </summary>
        [Aladdin.Logging.Public]
        public RC2(
            CAPI.CipherMode 
            mode, CAPI.PaddingMode padding, 
            byte[] iv) : this(mode, padding, iv, 0) 
        {
            // NET runtime
        }
    }

    /////////////////////////////////////////////////////////////////////
    // AES

    public class AES : CAPI.ANSI.NET.BlockCipher
    {
        ////////////////////////////////////////////////////////////////
        // constructors

        [Aladdin.Logging.Public]
        internal AES(
            CAPI.CipherMode mode, 
            CAPI.PaddingMode padding, 
            byte[] iv, int keySize) : base(
                System.Security.Cryptography.Aes.Create, 
                mode, padding, iv, keySize) 
        {
            // NET runtime
        }

        /// <summary>
        /// Same pattern as RC2: a key size of 0 is passed on to the base class.
        /// </summary>
        [Aladdin.Logging.Public]
        public AES(
            CAPI.CipherMode mode, 
            CAPI.PaddingMode padding, byte[] iv)
            : this(mode, padding, iv, 0)
        {
            // NET runtime
        }
    }
    
    /////////////////////////////////////////////////////////////////////
    // PBKDF1

    public class PBKDF1 : IKeyDerive
    {
        ////////////////////////////////////////////////////////////////
        // fields

        private IHash   hashAlgorithm;
        /// <summary>
        /// Appended after the password bytes before the first hash; the array is stored by
        /// reference, not copied.
        /// </summary>
        private byte[]  salt;
        /// <summary>
        /// Total number of hash passes; a value of 1 or less still gives one hash, because the
        /// rehash loop starts at 1.
        /// </summary>
        private int     iterations;

        ////////////////////////////////////////////////////////////////
        // constructors

        [Aladdin.Logging.Public]
        public PBKDF1(IHash hashAlgorithm, byte[] salt, int iterations)
        {
            // save parameters
            this.hashAlgorithm  = hashAlgorithm;
            this.salt           = salt;
            this.iterations     = iterations;
        }

        ////////////////////////////////////////////////////////////////
        // IKeyDerive properties

        public int DeriveKeySize // bytes
        {
            // The largest derivable key is one full digest.
            get { return hashAlgorithm.HashSize; }
        }

        public int[] DeriveKeySizes // bytes
        {
            get
            {
                // Every length from 1 to HashSize bytes is allowed; for a 20-byte hash this gives
                // {1, 2, ..., 20}.
                int[] x = new int[hashAlgorithm.HashSize];

                for(int i = 0; i < x.Length; i++) x[i] = i+1;

                // A new array is built on each call, so callers may modify it.
                return x;
            }
        }

        ////////////////////////////////////////////////////////////////
        // object methods

        [Aladdin.Logging.Public]
        public IKey DeriveKey(IKey password, int keySize)
        {
            // check password
            if(password.Value == null) throw new UnextractableKeyException();

            // check keySize
            if(keySize > hashAlgorithm.HashSize) 
                throw new InvalidKeyTypeException();

            // initialize
            byte[] x = Tools.ArrayConcat(password.Value, salt);

            // With iterations = 3, the key is H(H(H(password || salt))). Array.Resize then keeps
            // the first keySize bytes, so a keySize of 0 yields an empty key and a negative
            // keySize throws ArgumentOutOfRangeException.
            byte[] h = Crypto.HashData(hashAlgorithm, x, 0, x.Length);

            // update H
            for(int i = 1; i < iterations; i++)
                h = Crypto.HashData(hashAlgorithm, h, 0, h.Length);

            // reset length
            Array.Resize<byte>(ref h, keySize);
            
            // return DK
            return Key.FromBinary(h);
        }
    }
}
