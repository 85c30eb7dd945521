/*
 * Signs and verifies hash values with GOST R 34.10 in a CSP. Each class checks that the requested
 * hash algorithm's OID equals its HashOID before creating a keyless provider hash object of
 * HashAlgID. It reverses the signature byte order on the way out of signing and on the way into
 * verification. The _12_256 subclasses reuse this logic and change only the signature algorithm
 * ID, hash algorithm ID and hash OID.
 */
using System;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Подпись хэш-значения ГОСТ Р 34.10-2001 (подпись провайдера в обратном порядке байтов)
    ///////////////////////////////////////////////////////////////////////////
    public class SignHash : Aladdin.CAPI.CSP.SignHash
    {
        // конструктор
        public SignHash(Aladdin.CAPI.CSP.Provider provider) : base(provider) {}

        // алгоритм подписи и хэширования
        protected override uint AlgID    { get { return 0x2E23; } }
        protected virtual  uint HashAlgID { get { return 0x801E; } }
        /// <summary>
        /// Subclasses override this string, and CreateHash compares the requested OID against it.
        /// </summary>
        protected virtual  string HashOID { get { return "1.2.643.2.2.9"; } }

        // создать хэширование
        protected override HashHandle CreateHash(ContextHandle hContext, AlgorithmIdentifier hashAgorithm)
        {
            // Plain string comparison of the dotted OID; in this class any other hash, including a
            // GOST R 34.11-2012 one, throws NotSupportedException.
            if (hashAgorithm.Algorithm.Value != HashOID) throw new NotSupportedException();

            // KeyHandle.Zero means the hash object is created without a key.
            return hContext.CreateHash(HashAlgID, KeyHandle.Zero, 0);
        }
        // закодировать подпись
        protected override byte[] EncodeSignature(IKeyFactory keyFactory, byte[] signature)
        {
            // The array is cloned first so the caller's array is not reversed in place; bytes 01
            // 02 03 come out as 03 02 01.
            signature = (byte[])signature.Clone(); Array.Reverse(signature); return signature;
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Проверка подписи хэш-значения ГОСТ Р 34.10-2001
    ///////////////////////////////////////////////////////////////////////////
    public class VerifyHash : Aladdin.CAPI.CSP.VerifyHash
    {
        // конструктор
        public VerifyHash(Aladdin.CAPI.CSP.Provider provider) : base(provider) {}

        // алгоритм подписи и хэширования
        protected override uint AlgID    { get { return 0x2E23; } }
        protected virtual  uint HashAlgID { get { return 0x801E; } }
        protected virtual  string HashOID { get { return "1.2.643.2.2.9"; } }

        // создать хэширование
        protected override HashHandle CreateHash(ContextHandle hContext, AlgorithmIdentifier hashAgorithm)
        {
            if (hashAgorithm.Algorithm.Value != HashOID) throw new NotSupportedException();

            return hContext.CreateHash(HashAlgID, KeyHandle.Zero, 0);
        }
        // раскодировать подпись
        protected override byte[] DecodeSignature(IKeyFactory keyFactory, byte[] signature)
        {
            // Reverses a copy of the incoming signature, the same byte flip that EncodeSignature
            // applies when signing.
            signature = (byte[])signature.Clone(); Array.Reverse(signature); return signature;
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Подпись и проверка подписи ГОСТ Р 34.10-2012 (256 бит)
    ///////////////////////////////////////////////////////////////////////////
    public class SignHash_12_256 : SignHash
    {
        /// <summary>
        /// Inherits CreateHash and EncodeSignature; only the three IDs below differ.
        /// </summary>
        public SignHash_12_256(Aladdin.CAPI.CSP.Provider provider) : base(provider) {}

        protected override uint AlgID     { get { return 0x2E49; } }
        protected override uint HashAlgID { get { return 0x8021; } }
        /// <summary>
        /// Requests for the 1.2.643.2.2.9 hash are rejected by this class.
        /// </summary>
        protected override string HashOID { get { return "1.2.643.7.1.1.2.2"; } }
    }
    public class VerifyHash_12_256 : VerifyHash
    {
        /// <summary>
        /// Mirrors SignHash_12_256 for verification, with the same three IDs.
        /// </summary>
        public VerifyHash_12_256(Aladdin.CAPI.CSP.Provider provider) : base(provider) {}

        protected override uint AlgID     { get { return 0x2E49; } }
        protected override uint HashAlgID { get { return 0x8021; } }
        protected override string HashOID { get { return "1.2.643.7.1.1.2.2"; } }
    }
}
