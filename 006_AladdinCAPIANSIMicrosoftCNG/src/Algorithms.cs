/*
 * Binds caller-supplied BCrypt provider handles to the CAPI.CNG base classes for hashing, HMAC and
 * block ciphers, adding only the sizes in bytes that each algorithm reports. Fixed-size algorithms
 * hard-code their block and key lengths, while AES and RC2 take the key length per instance. RC2
 * also sets the effective key length on every key it builds, so that length always matches the
 * configured key size.
 */
using System;

using Aladdin.CAPI.CNG;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG
{
    ///////////////////////////////////////////////////////////////////////////
    // Алгоритмы хэширования BCrypt
    ///////////////////////////////////////////////////////////////////////////
    public class MD2    : CAPI.CNG.Hash { public MD2   (BProviderHandle hProvider) : base(hProvider) {} public override int BlockSize { get { return  16; } } }
    public class MD4    : CAPI.CNG.Hash { public MD4   (BProviderHandle hProvider) : base(hProvider) {} public override int BlockSize { get { return  64; } } }
    public class MD5    : CAPI.CNG.Hash { public MD5   (BProviderHandle hProvider) : base(hProvider) {} public override int BlockSize { get { return  64; } } }
    public class SHA1   : CAPI.CNG.Hash { public SHA1  (BProviderHandle hProvider) : base(hProvider) {} public override int BlockSize { get { return  64; } } }
    public class SHA256 : CAPI.CNG.Hash { public SHA256(BProviderHandle hProvider) : base(hProvider) {} public override int BlockSize { get { return  64; } } }
    public class SHA384 : CAPI.CNG.Hash { public SHA384(BProviderHandle hProvider) : base(hProvider) {} public override int BlockSize { get { return 128; } } }
    public class SHA512 : CAPI.CNG.Hash { public SHA512(BProviderHandle hProvider) : base(hProvider) {} public override int BlockSize { get { return 128; } } }

    ///////////////////////////////////////////////////////////////////////////
    // HMAC BCrypt (ключ любого размера)
    ///////////////////////////////////////////////////////////////////////////
    public class HMAC : CAPI.CNG.Mac 
    { 
        public HMAC(BProviderHandle hProvider) : base(hProvider) {} 

        /// <summary>
        /// The value -1 is returned instead of a byte count, since this MAC has no single key
        /// length.
        /// </summary>
        public override int KeySize { get { return -1; } } 
    }

    ///////////////////////////////////////////////////////////////////////////
    // Блочные шифры BCrypt
    ///////////////////////////////////////////////////////////////////////////
    public class BlockEngineDES : CAPI.CNG.BlockEngine
    {
        public BlockEngineDES(BProviderHandle hProvider) : base(hProvider) {}

        public override int BlockSize { get { return 8; } }
        /// <summary>
        /// Key sizes here are in bytes, like block sizes: 8 for DES and 24 for triple DES.
        /// </summary>
        public override int KeySize   { get { return 8; } }
    }
    public class BlockEngineTDES : CAPI.CNG.BlockEngine
    {
        public BlockEngineTDES(BProviderHandle hProvider) : base(hProvider) {}

        public override int BlockSize { get { return  8; } }
        public override int KeySize   { get { return 24; } }
    }
    public class BlockEngineAES : CAPI.CNG.BlockEngine
    {
        private int keySize; 

        /// <summary>
        /// keySize is the key length in bytes chosen by the caller, for example 16, 24 or 32, and
        /// KeySize reports it unchanged.
        /// </summary>
        public BlockEngineAES(BProviderHandle hProvider, int keySize) : base(hProvider) { this.keySize = keySize; }

        public override int BlockSize { get { return 16;      } }
        public override int KeySize   { get { return keySize; } }
    }
    public class BlockEngineRC2 : CAPI.CNG.BlockEngine
    {
        private int keySize; 

        /// <summary>
        /// As for AES, keySize is in bytes; it also drives the RC2 effective key length whenever a
        /// key is constructed.
        /// </summary>
        public BlockEngineRC2(BProviderHandle hProvider, int keySize) : base(hProvider) { this.keySize = keySize; }

        public override int BlockSize { get { return 8;       } }
        public override int KeySize   { get { return keySize; } }

        // эффективная длина ключа в битах
        public override BKeyHandle ConstructKey(byte[] key)
        {
            // The key is built by the base class first, and then its effective length is set in
            // bits: keySize 16 gives 16 * 8 = 128. If setting the parameter fails, the new handle
            // is destroyed before the exception is rethrown, so no key handle is left behind.
            BKeyHandle hKey = base.ConstructKey(key); 
            try { CAPI.CNG.Handle.SetParam(hKey, NS.BCRYPT_EFFECTIVE_KEY_LENGTH, (uint)keySize * 8, 0); return hKey; }
            catch { hKey.Destroy(); throw; }
        }
    }
}
