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
// SignHash

public class SignHash : ISignHash, IPrivateAlgorithm
{
    // constructor
    public SignHash() {}

    // sign hash
    public byte[] Sign(CAPI.IPrivateKey key,
        IRand rand, AlgorithmIdentifier hashAlgorithm, byte[] hash)
    {
        // The local s holds the DSA value r and revK holds s; the encoding below relies on this
        // order.
        IPrivateKey privateKey = (IPrivateKey)key;
        IParameters parameters = (IParameters)privateKey.KeyFactory.Parameters;
        BigInteger p = parameters.P; BigInteger q = parameters.Q;
        BigInteger G = parameters.G; BigInteger X = privateKey.X;

        // adjust the hash value to fit the subprime length
        int size = q.BitLength;
        // Only hashes longer than q are cut. Example: a 160-bit q with a 32-byte hash keeps 20
        // bytes. A 161-bit q keeps 21 bytes, and the last byte is masked with 0x80.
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

        // generate signature parts
        BigInteger r, s, revK, invK;
        BigInteger qMinusOne = q - BigInteger.One;
        // Retries until both signature parts are non-zero, drawing a fresh nonce each time.
        while (true)
        {
            // generate the random number from [1, q - 1]
            r = new BigInteger(q.BitLength, 
                new GenerateRandomBytes(rand.Generate));
            // Candidates of q.BitLength bits that are at least q - 1 are rejected. Adding one to
            // the rest yields a nonce in [1, q - 1], so ModInverse always has an inverse.
            if (r.CompareTo(qMinusOne) >= 0) continue; r += BigInteger.One;

            // compute the modular inverse of the random number
            invK = r.ModInverse(q);

            // compute the first signature part
            s = G.ModPow(r, p).Mod(q);

            // compute the second signature part
            revK = ((m + X * s).Mod(q) * invK).Mod(q);

            // check signature parts
            if (s.SignValue == 0 || revK.SignValue == 0) continue; break;
        }

        // construct the signature value
        DssSigValue value = new DssSigValue(new Integer(s), new Integer(revK));

        // return the encoded value
        return value.Encoded;
    }
}

} // ANSI.DSA

} // CAPI
} // Aladdin
