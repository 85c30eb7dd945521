using System;

using System.Security;

using Aladdin.Math;
using Aladdin.CAPI;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ANSI.X957;

namespace Aladdin
{
namespace CAPI
{
namespace ANSI.DSA
{
///////////////////////////////////////////////////////////////////////////
// VerifyHash

public class VerifyHash : IVerifyHash
{
    // constructor
    public VerifyHash() {}

    // verify hash
    public bool Verify(CAPI.IPublicKey key, 
        AlgorithmIdentifier hashAlgorithm, byte[] hash, byte[] signature) 
    {
        // The first element of the decoded pair is the DSA r (named s here), and the second is s
        // (named revK).
        DssSigValue value = new DssSigValue(Encodable.Decode(signature));
        BigInteger s = value.R.Value; BigInteger revK = value.S.Value;

        IPublicKey publicKey = (IPublicKey)key;
        IParameters parameters = (IParameters)publicKey.KeyFactory.Parameters;
        BigInteger p = parameters.P; BigInteger q = parameters.Q;
        BigInteger G = parameters.G; BigInteger Y = publicKey.Y;

        // check signature
        if (s.SignValue == 0 || s.CompareTo(q) >= 0) return false;
        // Both parts must lie in [1, q - 1]. Rejecting zero also keeps revK.ModInverse(q) from
        // failing.
        if (revK.SignValue == 0 || revK.CompareTo(q) >= 0) return false;
        
        // adjust the hash value to fit the subprime length
        int size = q.BitLength;
        // The hash must be cut exactly as the signer cuts it, or valid signatures will not verify.
        if (size < hash.Length * 8) 
        {
            // truncate the least significant bits
            byte[] newHash = new byte[(size + 7) / 8];
            Array.Copy(hash, 0, newHash, 0, newHash.Length);
            hash = newHash; if (size % 8 != 0) hash[hash.Length-1] &= 
                (byte)~((1 << (8 - size % 8)) - 1);
        }
        
        // compute the message representative
        BigInteger m = new BigInteger(1, hash);

        // compute the modular inverse of the second signature part
        BigInteger invK = revK.ModInverse(q);

        // compute G ^ ((m * (revK ^ -1)) % q) mod p
        BigInteger V1 = G.ModPow((m * invK).Mod(q), p);

        // compute Y ^ ((s * (revK ^ -1)) % q) mod p
        BigInteger V2 = Y.ModPow((s * invK).Mod(q), p);

        // check the signature
        return (V1 * V2).Mod(p).Mod(q) == s;
    }
}

} // ANSI.DSA

} // CAPI
} // Aladdin
