/*
 * Signs in a fixed order: Init draws a secret K in [1, q−1] and hashes the reversed bytes of a^K
 * mod p, Update adds the message, and Finish turns the digest into e, computes s = K − x·e mod q
 * from the private value x, and encodes (e, s).
 */
using System;

namespace Aladdin.CAPI.STB.STB11762
{
    public class SignData : ISignData
    {
        private IHash hashAlgorithm;
        private IPrivateKey privateKey;
        private Math.BigInteger K;

        public void Init(Aladdin.CAPI.IPrivateKey privateKey, IRand rand)
        {
			this.privateKey = (IPrivateKey)privateKey;

			ISignParameters parameters = 
				(ISignParameters)privateKey.KeyFactory.Parameters;

			Math.BigInteger p = parameters.Modulus;
			Math.BigInteger q = parameters.SubgroupOrder;
			Math.BigInteger a = parameters.Base;
			int n = parameters.OrderBits;

			K = Math.BigInteger.Zero;
			// Redraws n-bit values until K is nonzero and below q.
			while (K.SignValue == 0 || K >= q)
			{
				K = new Math.BigInteger(
					n, new Math.GenerateRandomBytes(rand.Generate));
			}

			Math.BigInteger r = a.MontgomeryPower(K, p);
			byte[] t = r.ToByteArrayU();
			// The bytes are reversed from ToByteArrayU's order, and VerifyData reverses its
			// recomputed value the same way before hashing.
			Array.Reverse(t);

            hashAlgorithm = new Aladdin.CAPI.STB.STB11761.Hash(parameters.ParameterBytes);
            hashAlgorithm.Init(); hashAlgorithm.Update(t, 0, t.Length);
        }

        public void Update(byte[] data, int dataOff, int dataLen)
        {
            hashAlgorithm.Update(data, dataOff, dataLen);
        }

        public byte[] Finish(IRand rand)
        {
            ISignParameters parameters = (ISignParameters)privateKey.KeyFactory.Parameters;
            Math.BigInteger q = parameters.SubgroupOrder;
            int n = parameters.OrderBits;

            byte[] h = new byte[32]; hashAlgorithm.Finish(h, 0);

            // Corrigens: Alignment
            if ((n - 1) % 8 != 0)
            {
                // For n = 256, (n−1)%8 = 7, so mask 127 clears the top bit of h[31] and caps e at
                // 255 bits.
                int i = ((1 << ((n - 1) % 8)) - 1);
                h[(n - 1) / 8] &= (byte)i;
            }

            Array.Reverse(h, 0, (n + 6) / 8);
            Math.BigInteger e = new Math.BigInteger(
				1, h, 0, (n + 6) / 8);

            Math.BigInteger y = privateKey.PrivateValue * e % q;
            // Adds q when K does not exceed y, which keeps s non-negative.
            Math.BigInteger s = K > y ? K - y : (K + q) - y;

			if (e.SignValue == 0 || s.SignValue == 0)
				throw new InvalidOperationException();

            return Primitives.Encode(e, s, n);
        }
    }
}
