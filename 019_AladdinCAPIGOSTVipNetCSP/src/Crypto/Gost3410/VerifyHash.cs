/*
 * Configures the provider's hash-signature check with a fixed algorithm ID, a provider hash object
 * for a single accepted hash OID, and byte-reversed signatures.
 */
using System;

using Aladdin.ASN1.ISO;

using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3410
{
    public class VerifyHash : Aladdin.CAPI.CSP.VerifyHash
    {
        protected override UInt32 AlgID { get { return 0x2E23; } }

        protected override HashHandle CreateHash(ContextHandle hContext, AlgorithmIdentifier hashAgorithm)
        {
            // Rejects any other OID, matching the one VerifyData reports.
            if (hashAgorithm.Algorithm.Value != "1.2.643.2.2.9")
                throw new NotSupportedException();

            // осуществляем создание шаблона HASH-объекта
            return hContext.CreateHash(0x801E, KeyHandle.Zero, 0);
        }

        protected override byte[] DecodeSignature(IKeyFactory keyFactory, byte[] signature)
        {
            // Clones first so the caller's array stays unchanged; 01 02 03 becomes 03 02 01.
            signature = (byte[])signature.Clone(); Array.Reverse(signature); return signature;
        }

        public VerifyHash(Provider provider) : base(provider) {}
    };
}
