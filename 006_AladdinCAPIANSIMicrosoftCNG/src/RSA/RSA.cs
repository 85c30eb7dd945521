/*
 * Implements RSA over CNG in two families. Classes prefixed B import library key objects as blobs
 * into BCrypt provider handles for each operation, while classes prefixed N work on NCrypt keys
 * held in containers or providers. Padding builds the unmanaged padding-info structure that each
 * encrypt, decrypt, sign and verify call passes with its flags, and it is disposed right after
 * that call returns. The B-prefixed Data, KeyTransmit and KeyRecieve classes destroy the provider
 * handle they were given when disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Aladdin.Math;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI.CNG;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG.RSA
{
    ///////////////////////////////////////////////////////////////////////////
    // Параметры дополнения RSA (BCRYPT_PKCS1/OAEP/PSS_PADDING_INFO)
    ///////////////////////////////////////////////////////////////////////////
    internal sealed class Padding : IDisposable
    {
        // выделенная память
        private List<IntPtr> ptrs = new List<IntPtr>(); public readonly IntPtr Ptr; public readonly uint Flags;

        // имя алгоритма хэширования CNG
        public static string HashName(string oid)
        {
            // Maps a hash OID to the CNG algorithm name stored in slot 0 of the padding structure;
            // for example, the SHA-256 OID yields "SHA256". Any other OID falls through to
            // NotSupportedException.
            switch (oid)
            {
            case "1.2.840.113549.2.2"     : return "MD2"; 
            case "1.2.840.113549.2.4"     : return "MD4"; 
            case "1.2.840.113549.2.5"     : return "MD5"; 
            case "1.3.14.3.2.26"          : return "SHA1"; 
            case "2.16.840.1.101.3.4.2.1" : return "SHA256"; 
            case "2.16.840.1.101.3.4.2.2" : return "SHA384"; 
            case "2.16.840.1.101.3.4.2.3" : return "SHA512"; 
            }
            throw new NotSupportedException();
        }
        // PKCS#1 без параметров (шифрование)
        public Padding() { Flags = NS.BCRYPT_PAD_PKCS1; }

        // PKCS#1 (подпись), OAEP или PSS
        public Padding(uint flags, string hashOid, byte[] label, int saltLength)
        {
            // Allocates three zeroed pointer-sized slots laid out as the CNG padding-info
            // structure for flags. Slot 0 holds the hash name in every form; PSS puts the salt
            // length in slot 1, and OAEP puts the label pointer in slot 1 and its length in slot
            // 2. Untouched slots stay zero, so OAEP with a null or empty label passes no label.
            // Every block, including the name string, is recorded in ptrs for Dispose. The
            // parameterless constructor allocates nothing, leaving Ptr at IntPtr.Zero with only
            // the PKCS#1 flag.
            Flags = flags; Ptr = Alloc(IntPtr.Size * 3); IntPtr name = Marshal.StringToHGlobalUni(HashName(hashOid)); 
            ptrs.Add(name); Marshal.WriteIntPtr(Ptr, 0, name); 

            // указать размер salt-значения
            if (flags == NS.BCRYPT_PAD_PSS) Marshal.WriteInt32(Ptr, IntPtr.Size, saltLength); 

            // указать метку OAEP
            if (flags == NS.BCRYPT_PAD_OAEP && label != null && label.Length > 0)
            {
                // The label bytes are copied into unmanaged memory recorded in ptrs, so later
                // changes to the caller's array do not affect the structure.
                IntPtr ptrLabel = Alloc(label.Length); Marshal.Copy(label, 0, ptrLabel, label.Length); 
                Marshal.WriteIntPtr(Ptr, IntPtr.Size, ptrLabel); Marshal.WriteInt32(Ptr, IntPtr.Size * 2, label.Length); 
            }
        }
        /// <summary>
        /// Allocates cb bytes, records them for Dispose and zeroes them byte by byte, since
        /// AllocHGlobal does not clear memory.
        /// </summary>
        private IntPtr Alloc(int cb) 
        { 
            IntPtr ptr = Marshal.AllocHGlobal(cb); ptrs.Add(ptr); 
            for (int i = 0; i < cb; i++) Marshal.WriteByte(ptr, i, 0); return ptr; 
        }
        /// <summary>
        /// Frees every recorded block and clears the list, so a second Dispose frees nothing twice.
        /// Ptr still holds the freed address afterwards and must not be passed to CNG again.
        /// </summary>
        public void Dispose() { foreach (IntPtr ptr in ptrs) Marshal.FreeHGlobal(ptr); ptrs.Clear(); }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Импорт ключей RSA в BCrypt
    ///////////////////////////////////////////////////////////////////////////
    internal static class Keys
    {
        /// <summary>
        /// Encodes the key as a public RSA blob and imports it into the given provider; the cast
        /// requires an RSA public key object.
        /// </summary>
        public static BKeyHandle ImportPublicKey(BProviderHandle hProvider, CAPI.IPublicKey publicKey)
        {
            return hProvider.ImportKeyPair(NS.BCRYPT_RSAPUBLIC_BLOB, 
                Blob.EncodeRSAPublic((ANSI.RSA.IPublicKey)publicKey), 0);
        }
        /// <summary>
        /// Encodes the key as a full private blob, so the key object must expose both primes, both
        /// CRT exponents and the coefficient.
        /// </summary>
        public static BKeyHandle ImportPrivateKey(BProviderHandle hProvider, CAPI.IPrivateKey privateKey)
        {
            return hProvider.ImportKeyPair(NS.BCRYPT_RSAFULLPRIVATE_BLOB, 
                Blob.EncodeRSAPrivate((ANSI.RSA.IPrivateKey)privateKey), 0);
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Генераторы ключей
    ///////////////////////////////////////////////////////////////////////////
    public class BKeyPairGenerator : CAPI.CNG.BKeyPairGenerator
    {
        /// <summary>
        /// Modulus length in bits passed to GenerateKeyPair; the shorter constructor uses 1024.
        /// </summary>
        private int bits; 

        public BKeyPairGenerator(BProviderHandle hProvider, IFactory factory, IKeyFactory keyFactory) 
            : this(hProvider, factory, keyFactory, 1024) {}

        public BKeyPairGenerator(BProviderHandle hProvider, IFactory factory, IKeyFactory keyFactory, int bits) 
            : base(hProvider, null, factory, keyFactory) { this.bits = bits; }

        /// <summary>
        /// Generates and finalizes the pair, exports it as a full private blob and destroys the
        /// handle in finally whether or not the export succeeds. The key objects are built from the
        /// decoded values alone, so no CNG handle outlives the call. The decoded order {n, e, d, p,
        /// q, dp, dq, qInv} is the argument order the PrivateKey constructor receives.
        /// </summary>
        public override void Generate(KeyUsage keyUsage, out CAPI.IPublicKey publicKey, out CAPI.IPrivateKey privateKey)
        {
            // сгенерировать ключевую пару
            BKeyHandle hKeyPair = hProvider.GenerateKeyPair((uint)bits, 0); byte[] blob; 
            try { hKeyPair.FinalizeKeyPair(0); blob = hKeyPair.Export(NS.BCRYPT_RSAFULLPRIVATE_BLOB, 0); }
            finally { hKeyPair.Destroy(); }

            // раскодировать ключи
            BigInteger[] v = Blob.DecodeRSA(blob); 
            publicKey  = new ANSI.RSA.PublicKey(KeyFactory, v[0], v[1]); 
            privateKey = new ANSI.RSA.PrivateKey(Factory, KeyFactory, v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7]); 
        }
    }
    public class NKeyPairGenerator : CAPI.CNG.NKeyPairGenerator
    {
        /// <summary>
        /// Key length in bits; zero, used by the shorter constructor, leaves the length property
        /// unset.
        /// </summary>
        private int bits; 

        public NKeyPairGenerator(NProvider provider, IKeyFactory keyFactory) : this(provider, keyFactory, 0) {}

        public NKeyPairGenerator(NProvider provider, IKeyFactory keyFactory, int bits) 
            : base(provider, keyFactory) { this.bits = bits; }

        /// <summary>
        /// When bits is nonzero, the action passed to CreateKey sets the length property on the new
        /// key handle. With zero, action stays null and no length is set here.
        /// </summary>
        protected override NKeyHandle Generate(CAPI.CNG.Container container, uint keyType, int exportable)
        {
            // указать размер ключа
            HandleAction action = null; if (bits != 0) action = delegate(IHandle hKey) {
                CAPI.CNG.Handle.SetParam(hKey, NS.NCRYPT_LENGTH_PROPERTY, (uint)bits, 0); 
            };
            // создать ключ
            return CreateKey(container, NS.BCRYPT_RSA_ALGORITHM, keyType, exportable, action);
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Закрытый ключ NCrypt
    ///////////////////////////////////////////////////////////////////////////
    public class NPrivateKey : CAPI.CNG.NPrivateKey, ANSI.RSA.IPrivateKey
    {
        // параметры ключа (после экспорта)
        private BigInteger[] values; 

        public NPrivateKey(CAPI.CNG.Container container, IKeyFactory keyFactory, NKeyHandle hPrivateKey) 
            : base(container, keyFactory, hPrivateKey) {}

        public NPrivateKey(IProvider provider, IKeyFactory keyFactory, NKeyHandle hPrivateKey) 
            : base(provider, keyFactory, hPrivateKey) {}

        // экспортировать параметры ключа
        private BigInteger Value(int index)
        {
            // The first property read exports the full private blob once and caches all eight
            // decoded values, so later reads make no further CNG calls. The index follows the
            // DecodeRSA order; for example, 3 is the first prime.
            if (values == null) values = Blob.DecodeRSA(Handle.Export(NS.BCRYPT_RSAFULLPRIVATE_BLOB, 0)); 
            return values[index];
        }
        public BigInteger Modulus         { get { return Value(0); } }
        public BigInteger PublicExponent  { get { return Value(1); } }
        public BigInteger PrivateExponent { get { return Value(2); } }
        public BigInteger Prime1          { get { return Value(3); } }
        public BigInteger Prime2          { get { return Value(4); } }
        public BigInteger Exponent1       { get { return Value(5); } }
        public BigInteger Exponent2       { get { return Value(6); } }
        public BigInteger Coefficient     { get { return Value(7); } }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Шифрование BCrypt
    ///////////////////////////////////////////////////////////////////////////
    public class BEncryption : BAsymmetricEncryption
    {
        public BEncryption(BProviderHandle hProvider) : base(hProvider) {}

        protected override BKeyHandle ImportPublicKey(CAPI.IPublicKey publicKey) 
        { 
            return Keys.ImportPublicKey(hProvider, publicKey); 
        }
        /// <summary>
        /// Plain PKCS#1 encryption needs no padding structure, so IntPtr.Zero is passed together
        /// with the PKCS#1 flag.
        /// </summary>
        protected override byte[] Encrypt(BKeyHandle hPublicKey, byte[] data)
        {
            return hPublicKey.Encrypt(IntPtr.Zero, data, NS.BCRYPT_PAD_PKCS1);
        }
    }
    public class BEncryptionOAEP : BEncryption
    {
        /// <summary>
        /// The hash OID and label are kept and turned into a fresh Padding on every call.
        /// </summary>
        private string hashOid; private byte[] label; 

        public BEncryptionOAEP(BProviderHandle hProvider, string hashOid, byte[] label) 
            : base(hProvider) { this.hashOid = hashOid; this.label = label; }

        /// <summary>
        /// The padding structure is built for this call, and the using block frees it only after
        /// Encrypt has returned its result.
        /// </summary>
        protected override byte[] Encrypt(BKeyHandle hPublicKey, byte[] data)
        {
            using (Padding padding = new Padding(NS.BCRYPT_PAD_OAEP, hashOid, label, 0))
            {
                return hPublicKey.Encrypt(padding.Ptr, data, padding.Flags);
            }
        }
    }
    public class BDecryption : BAsymmetricDecryption
    {
        public BDecryption(BProviderHandle hProvider) : base(hProvider) {}

        protected override BKeyHandle ImportPrivateKey(CAPI.IPrivateKey privateKey) 
        { 
            return Keys.ImportPrivateKey(hProvider, privateKey); 
        }
        /// <summary>
        /// Mirrors BEncryption: the PKCS#1 flag with no padding structure.
        /// </summary>
        protected override byte[] Decrypt(BKeyHandle hPrivateKey, byte[] data)
        {
            return hPrivateKey.Decrypt(IntPtr.Zero, data, NS.BCRYPT_PAD_PKCS1);
        }
    }
    public class BDecryptionOAEP : BDecryption
    {
        private string hashOid; private byte[] label; 

        public BDecryptionOAEP(BProviderHandle hProvider, string hashOid, byte[] label) 
            : base(hProvider) { this.hashOid = hashOid; this.label = label; }

        /// <summary>
        /// The hash OID and label must match those used for encryption; the padding is rebuilt and
        /// freed per call, as in BEncryptionOAEP.
        /// </summary>
        protected override byte[] Decrypt(BKeyHandle hPrivateKey, byte[] data)
        {
            using (Padding padding = new Padding(NS.BCRYPT_PAD_OAEP, hashOid, label, 0))
            {
                return hPrivateKey.Decrypt(padding.Ptr, data, padding.Flags);
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Подпись хэш-значения BCrypt (PKCS#1 или PSS при saltLength >= 0)
    ///////////////////////////////////////////////////////////////////////////
    public class BSignHash : CAPI.CNG.BSignHash
    {
        /// <summary>
        /// The public constructor passes -1 and so always signs with PKCS#1. Only the internal
        /// constructor, used by BSignDataPSS, supplies a salt length.
        /// </summary>
        private int saltLength; 

        public BSignHash(BProviderHandle hProvider) : this(hProvider, -1) {}

        internal BSignHash(BProviderHandle hProvider, int saltLength) : base(hProvider) { this.saltLength = saltLength; }

        protected override BKeyHandle ImportPrivateKey(CAPI.IPrivateKey privateKey) 
        { 
            return Keys.ImportPrivateKey(hProvider, privateKey); 
        }
        /// <summary>
        /// The hash OID from the algorithm identifier names the hash in both padding forms, because
        /// CNG needs it to build the PKCS#1 DigestInfo or the PSS encoding. An unknown OID fails in
        /// HashName before anything is signed.
        /// </summary>
        protected override byte[] Sign(IKeyFactory keyFactory, BKeyHandle hPrivateKey, 
            AlgorithmIdentifier hashAgorithm, byte[] hash)
        {
            using (Padding padding = (saltLength < 0) ? 
                new Padding(NS.BCRYPT_PAD_PKCS1, hashAgorithm.Algorithm.Value, null, 0) : 
                new Padding(NS.BCRYPT_PAD_PSS, hashAgorithm.Algorithm.Value, null, saltLength))
            {
                return hPrivateKey.SignHash(padding.Ptr, hash, padding.Flags);
            }
        }
    }
    public class BVerifyHash : CAPI.CNG.BVerifyHash
    {
        /// <summary>
        /// For PSS, verification must use the same salt length the signer used.
        /// </summary>
        private int saltLength; 

        public BVerifyHash(BProviderHandle hProvider) : this(hProvider, -1) {}

        internal BVerifyHash(BProviderHandle hProvider, int saltLength) : base(hProvider) { this.saltLength = saltLength; }

        protected override BKeyHandle ImportPublicKey(CAPI.IPublicKey publicKey) 
        { 
            return Keys.ImportPublicKey(hProvider, publicKey); 
        }
        /// <summary>
        /// Builds the same padding as BSignHash from the hash OID and salt length, then checks the
        /// signature against the hash.
        /// </summary>
        protected override void Verify(IKeyFactory keyFactory, BKeyHandle hPublicKey, 
            AlgorithmIdentifier hashAgorithm, byte[] hash, byte[] signature)
        {
            using (Padding padding = (saltLength < 0) ? 
                new Padding(NS.BCRYPT_PAD_PKCS1, hashAgorithm.Algorithm.Value, null, 0) : 
                new Padding(NS.BCRYPT_PAD_PSS, hashAgorithm.Algorithm.Value, null, saltLength))
            {
                hPublicKey.VerifySignature(padding.Ptr, hash, signature, padding.Flags);
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Подпись данных BCrypt
    ///////////////////////////////////////////////////////////////////////////
    public class BSignData : ANSI.RSA.SignData, IDisposable
    {
        /// <summary>
        /// The handle is shared with every BSignHash this object creates and is destroyed in
        /// Dispose, so all signing must finish before disposal.
        /// </summary>
        private BProviderHandle hProvider; 

        public BSignData(BProviderHandle hProvider, IFactory factory, AlgorithmIdentifier parameters) 
            : base(factory, parameters) { this.hProvider = hProvider; }

        // описатель принадлежит объекту и закрывается при освобождении
        protected override ISignHash CreateSignAlgorithm() { return new BSignHash(hProvider); }

        public void Dispose() { hProvider.Destroy(); }
    }
    public class BVerifyData : ANSI.RSA.VerifyData, IDisposable
    {
        private BProviderHandle hProvider; 

        public BVerifyData(BProviderHandle hProvider, IFactory factory, AlgorithmIdentifier parameters) 
            : base(factory, parameters) { this.hProvider = hProvider; }

        /// <summary>
        /// Each verification gets a new BVerifyHash over the same handle, which Dispose destroys.
        /// </summary>
        protected override IVerifyHash CreateVerifyAlgorithm() { return new BVerifyHash(hProvider); }

        public void Dispose() { hProvider.Destroy(); }
    }
    public class BSignDataPSS : HashSignData, IDisposable
    {
        /// <summary>
        /// hashAlgorithm is returned as the hash parameters for any key factory and is also what
        /// the factory instantiates, so the hash computed matches the hash named in the padding.
        /// </summary>
        private BProviderHandle hProvider; private IFactory factory; 
        private AlgorithmIdentifier hashAlgorithm; private int saltLength; 

        public BSignDataPSS(BProviderHandle hProvider, IFactory factory, AlgorithmIdentifier hashAlgorithm, int saltLength) 
        { 
            this.hProvider = hProvider; this.factory = factory; 
            this.hashAlgorithm = hashAlgorithm; this.saltLength = saltLength; 
        }
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory) { return hashAlgorithm; }

        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            IHash hash = (IHash)factory.CreateAlgorithm(hashAlgorithm, typeof(IHash)); 
            // A null result from the factory is turned into NotSupportedException.
            if (hash == null) throw new NotSupportedException(); return hash;
        }
        /// <summary>
        /// The stored salt length makes BSignHash use PSS whenever it is zero or more.
        /// </summary>
        protected override ISignHash CreateSignAlgorithm() { return new BSignHash(hProvider, saltLength); }

        public void Dispose() { hProvider.Destroy(); }
    }
    public class BVerifyDataPSS : HashVerifyData, IDisposable
    {
        private BProviderHandle hProvider; private IFactory factory; 
        private AlgorithmIdentifier hashAlgorithm; private int saltLength; 

        /// <summary>
        /// Mirrors BSignDataPSS: the same hash creation, and a BVerifyHash with the stored salt
        /// length over the shared handle that Dispose destroys.
        /// </summary>
        public BVerifyDataPSS(BProviderHandle hProvider, IFactory factory, AlgorithmIdentifier hashAlgorithm, int saltLength) 
        { 
            this.hProvider = hProvider; this.factory = factory; 
            this.hashAlgorithm = hashAlgorithm; this.saltLength = saltLength; 
        }
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory) { return hashAlgorithm; }

        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            IHash hash = (IHash)factory.CreateAlgorithm(hashAlgorithm, typeof(IHash)); 
            if (hash == null) throw new NotSupportedException(); return hash;
        }
        protected override IVerifyHash CreateVerifyAlgorithm() { return new BVerifyHash(hProvider, saltLength); }

        public void Dispose() { hProvider.Destroy(); }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Передача ключа BCrypt
    ///////////////////////////////////////////////////////////////////////////
    public class BKeyTransmit : ANSI.RSA.KeyTransmit, IDisposable
    {
        private BProviderHandle hProvider; 

        public BKeyTransmit(BProviderHandle hProvider) { this.hProvider = hProvider; }

        /// <summary>
        /// Each read of Encryption creates a new BEncryption over the shared handle, which is
        /// destroyed only in Dispose.
        /// </summary>
        protected override IAsymmetricEncryption Encryption { get { return new BEncryption(hProvider); } }

        public void Dispose() { hProvider.Destroy(); }
    }
    public class BKeyRecieve : ANSI.RSA.KeyRecieve, IDisposable
    {
        private BProviderHandle hProvider; 

        public BKeyRecieve(BProviderHandle hProvider) { this.hProvider = hProvider; }

        /// <summary>
        /// Same pattern for receiving, with BDecryption and PKCS#1 padding only.
        /// </summary>
        protected override IAsymmetricDecryption Decryption { get { return new BDecryption(hProvider); } }

        public void Dispose() { hProvider.Destroy(); }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Шифрование NCrypt
    ///////////////////////////////////////////////////////////////////////////
    public class NEncryption : NAsymmetricEncryption
    {
        public NEncryption(NProvider provider) : base(provider) {}

        /// <summary>
        /// NCrypt PKCS#1 encryption likewise passes no padding structure.
        /// </summary>
        protected override byte[] Encrypt(NKeyHandle hPublicKey, byte[] data)
        {
            return hPublicKey.Encrypt(IntPtr.Zero, data, NS.BCRYPT_PAD_PKCS1);
        }
    }
    public class NEncryptionOAEP : NEncryption
    {
        private string hashOid; private byte[] label; 

        public NEncryptionOAEP(NProvider provider, string hashOid, byte[] label) 
            : base(provider) { this.hashOid = hashOid; this.label = label; }

        /// <summary>
        /// As in BEncryptionOAEP, the padding is built and freed per call.
        /// </summary>
        protected override byte[] Encrypt(NKeyHandle hPublicKey, byte[] data)
        {
            using (Padding padding = new Padding(NS.BCRYPT_PAD_OAEP, hashOid, label, 0))
            {
                return hPublicKey.Encrypt(padding.Ptr, data, padding.Flags);
            }
        }
    }
    public class NDecryption : NAsymmetricDecryption
    {
        /// <summary>
        /// Decryption goes through NProvider.Decrypt with the container, rather than through the
        /// key handle as NEncryption does.
        /// </summary>
        protected override byte[] Decrypt(CAPI.CNG.Container container, NKeyHandle hPrivateKey, byte[] data)
        {
            return NProvider.Decrypt(container, hPrivateKey, IntPtr.Zero, data, NS.BCRYPT_PAD_PKCS1);
        }
    }
    public class NDecryptionOAEP : NDecryption
    {
        private string hashOid; private byte[] label; 

        /// <summary>
        /// No provider is needed; the hash OID and label feed a per-call OAEP padding.
        /// </summary>
        public NDecryptionOAEP(string hashOid, byte[] label) { this.hashOid = hashOid; this.label = label; }

        protected override byte[] Decrypt(CAPI.CNG.Container container, NKeyHandle hPrivateKey, byte[] data)
        {
            using (Padding padding = new Padding(NS.BCRYPT_PAD_OAEP, hashOid, label, 0))
            {
                return NProvider.Decrypt(container, hPrivateKey, padding.Ptr, data, padding.Flags);
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Подпись хэш-значения NCrypt (PKCS#1 или PSS при saltLength >= 0)
    ///////////////////////////////////////////////////////////////////////////
    public class NSignHash : CAPI.CNG.NSignHash
    {
        /// <summary>
        /// The parameterless constructor's -1 selects PKCS#1; NSignDataPSS passes its salt length
        /// through the internal constructor.
        /// </summary>
        private int saltLength; 

        public NSignHash() : this(-1) {}

        internal NSignHash(int saltLength) { this.saltLength = saltLength; }

        /// <summary>
        /// Signing goes through NProvider.SignHash with the container, and the padding is chosen
        /// exactly as in BSignHash.
        /// </summary>
        protected override byte[] Sign(IKeyFactory keyFactory, CAPI.CNG.Container container, 
            NKeyHandle hPrivateKey, AlgorithmIdentifier hashAgorithm, byte[] hash)
        {
            using (Padding padding = (saltLength < 0) ? 
                new Padding(NS.BCRYPT_PAD_PKCS1, hashAgorithm.Algorithm.Value, null, 0) : 
                new Padding(NS.BCRYPT_PAD_PSS, hashAgorithm.Algorithm.Value, null, saltLength))
            {
                return NProvider.SignHash(container, hPrivateKey, padding.Ptr, hash, padding.Flags);
            }
        }
    }
    public class NVerifyHash : CAPI.CNG.NVerifyHash
    {
        private int saltLength; 

        public NVerifyHash(NProvider provider) : this(provider, -1) {}

        internal NVerifyHash(NProvider provider, int saltLength) : base(provider) { this.saltLength = saltLength; }

        /// <summary>
        /// Verification uses the public key handle directly, with the same padding choice as
        /// NSignHash.
        /// </summary>
        protected override void Verify(IKeyFactory keyFactory, NKeyHandle hPublicKey, 
            AlgorithmIdentifier hashAgorithm, byte[] hash, byte[] signature)
        {
            using (Padding padding = (saltLength < 0) ? 
                new Padding(NS.BCRYPT_PAD_PKCS1, hashAgorithm.Algorithm.Value, null, 0) : 
                new Padding(NS.BCRYPT_PAD_PSS, hashAgorithm.Algorithm.Value, null, saltLength))
            {
                hPublicKey.VerifySignature(padding.Ptr, hash, signature, padding.Flags);
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Подпись данных NCrypt
    ///////////////////////////////////////////////////////////////////////////
    public class NSignData : ANSI.RSA.SignData
    {
        /// <summary>
        /// NSignHash needs no provider, so this class holds only the factory passed to the base.
        /// </summary>
        public NSignData(IFactory factory, AlgorithmIdentifier parameters) : base(factory, parameters) {}

        protected override ISignHash CreateSignAlgorithm() { return new NSignHash(); }
    }
    public class NVerifyData : ANSI.RSA.VerifyData
    {
        private NProvider provider; 

        /// <summary>
        /// The provider's factory goes to the base, and the provider itself goes to each
        /// NVerifyHash.
        /// </summary>
        public NVerifyData(NProvider provider, AlgorithmIdentifier parameters) 
            : base(provider.Factory, parameters) { this.provider = provider; }

        protected override IVerifyHash CreateVerifyAlgorithm() { return new NVerifyHash(provider); }
    }
    public class NSignDataPSS : HashSignData
    {
        private IFactory factory; private AlgorithmIdentifier hashAlgorithm; private int saltLength; 

        public NSignDataPSS(IFactory factory, AlgorithmIdentifier hashAlgorithm, int saltLength) 
        { 
            this.factory = factory; this.hashAlgorithm = hashAlgorithm; this.saltLength = saltLength; 
        }
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory) { return hashAlgorithm; }

        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            IHash hash = (IHash)factory.CreateAlgorithm(hashAlgorithm, typeof(IHash)); 
            // A null result from the factory is turned into NotSupportedException; the stored salt
            // length then makes NSignHash use PSS.
            if (hash == null) throw new NotSupportedException(); return hash;
        }
        protected override ISignHash CreateSignAlgorithm() { return new NSignHash(saltLength); }
    }
    public class NVerifyDataPSS : HashVerifyData
    {
        private NProvider provider; private AlgorithmIdentifier hashAlgorithm; private int saltLength; 

        public NVerifyDataPSS(NProvider provider, AlgorithmIdentifier hashAlgorithm, int saltLength) 
        { 
            this.provider = provider; this.hashAlgorithm = hashAlgorithm; this.saltLength = saltLength; 
        }
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory) { return hashAlgorithm; }

        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            // Hashes are created through the provider's own factory.
            IHash hash = (IHash)provider.Factory.CreateAlgorithm(hashAlgorithm, typeof(IHash)); 
            if (hash == null) throw new NotSupportedException(); return hash;
        }
        protected override IVerifyHash CreateVerifyAlgorithm() { return new NVerifyHash(provider, saltLength); }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Передача ключа NCrypt
    ///////////////////////////////////////////////////////////////////////////
    public class NKeyTransmit : ANSI.RSA.KeyTransmit
    {
        private NProvider provider; 

        public NKeyTransmit(NProvider provider) { this.provider = provider; }

        /// <summary>
        /// Each read of Encryption creates a new NEncryption over the stored provider.
        /// </summary>
        protected override IAsymmetricEncryption Encryption { get { return new NEncryption(provider); } }
    }
    public class NKeyRecieve : ANSI.RSA.KeyRecieve
    {
        /// <summary>
        /// NDecryption needs no provider, since it works from the container and key handle it
        /// receives.
        /// </summary>
        protected override IAsymmetricDecryption Decryption { get { return new NDecryption(); } }
    }
}
