/*
 * Binds each hash algorithm to a CryptoAPI context: the constructor stores the context handle, and
 * Construct asks it for a new hash object of a fixed algorithm identifier. HashSize and BlockSize
 * give the digest and input block lengths in bytes. For example, SHA256 reports a 32-byte digest
 * over 64-byte blocks, and SHA384 and SHA512 report 128-byte blocks. MsBaseSCardStore adds no
 * behaviour of its own and only passes its constructor arguments to the smart card store base.
 */
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.ANSI.Microsoft.CSP
{
    ///////////////////////////////////////////////////////////////////////////
    // Алгоритмы хэширования провайдера
    ///////////////////////////////////////////////////////////////////////////
    public class MD2 : Aladdin.CAPI.CSP.Hash
    {
        public MD2(ContextHandle hContext) : base(hContext) {}

        /// <summary>
        /// KeyHandle.Zero and flag 0 create an unkeyed hash object; every class below follows the
        /// same pattern with its own CALG_ID.
        /// </summary>
        public override HashHandle Construct() { return hContext.CreateHash((uint)CALG_ID.CALG_MD2, KeyHandle.Zero, 0); }

        public override int HashSize  { get { return 16; } }
        /// <summary>
        /// MD2 works on 16-byte blocks, which is why its block size equals its 16-byte digest.
        /// </summary>
        public override int BlockSize { get { return 16; } }
    }
    public class MD5 : Aladdin.CAPI.CSP.Hash
    {
        public MD5(ContextHandle hContext) : base(hContext) {}

        public override HashHandle Construct() { return hContext.CreateHash((uint)CALG_ID.CALG_MD5, KeyHandle.Zero, 0); }

        public override int HashSize  { get { return 16; } }
        public override int BlockSize { get { return 64; } }
    }
    public class SHA1 : Aladdin.CAPI.CSP.Hash
    {
        public SHA1(ContextHandle hContext) : base(hContext) {}

        public override HashHandle Construct() { return hContext.CreateHash((uint)CALG_ID.CALG_SHA, KeyHandle.Zero, 0); }

        public override int HashSize  { get { return 20; } }
        public override int BlockSize { get { return 64; } }
    }
    public class SHA256 : Aladdin.CAPI.CSP.Hash
    {
        public SHA256(ContextHandle hContext) : base(hContext) {}

        public override HashHandle Construct() { return hContext.CreateHash((uint)CALG_ID.CALG_SHA_256, KeyHandle.Zero, 0); }

        public override int HashSize  { get { return 32; } }
        public override int BlockSize { get { return 64; } }
    }
    public class SHA384 : Aladdin.CAPI.CSP.Hash
    {
        public SHA384(ContextHandle hContext) : base(hContext) {}

        public override HashHandle Construct() { return hContext.CreateHash((uint)CALG_ID.CALG_SHA_384, KeyHandle.Zero, 0); }

        public override int HashSize  { get { return 48; } }
        /// <summary>
        /// SHA-384 is computed on the same 128-byte block as SHA-512 and differs only in its
        /// shorter 48-byte output.
        /// </summary>
        public override int BlockSize { get { return 128; } }
    }
    public class SHA512 : Aladdin.CAPI.CSP.Hash
    {
        public SHA512(ContextHandle hContext) : base(hContext) {}

        public override HashHandle Construct() { return hContext.CreateHash((uint)CALG_ID.CALG_SHA_512, KeyHandle.Zero, 0); }

        public override int HashSize  { get { return 64; } }
        public override int BlockSize { get { return 128; } }
    }
    ///////////////////////////////////////////////////////////////////////////
    // Хранилище смарт-карт Microsoft Base Smart Card Crypto Provider
    ///////////////////////////////////////////////////////////////////////////
    public class MsBaseSCardStore : Aladdin.CAPI.CSP.SCardStore
    {
        /// <summary>
        /// The key flags and password cache go unchanged to SCardStore.
        /// </summary>
        public MsBaseSCardStore(Aladdin.CAPI.CSP.Provider provider, KeyFlags keyFlags, 
            Aladdin.CAPI.CSP.PasswordCache cache) : base(provider, keyFlags, cache) {}
    }
}
