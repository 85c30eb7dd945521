/*
 * Checks a signature in a fixed order: Init decodes (e, s), rejects bad ranges, stores e as
 * reversed bytes and starts a hash with the reversed bytes of a^s · y^e mod p for public value y;
 * Update adds the message; Finish masks the digest as the signer does and compares it with e.
 */
using System;

namespace Aladdin.CAPI.STB.STB11762
{
    public class VerifyData : IVerifyData
    {
        private IHash hashAlgorithm;
        private IPublicKey publicKey;
        private byte[] arrU;

        public void Init(Aladdin.CAPI.IPublicKey publicKey, byte[] signature)
        {
			byte[] r;
			this.publicKey = (IPublicKey)publicKey;

			ISignParameters parameters =
				(ISignParameters)publicKey.KeyFactory.Parameters;

			Math.BigInteger p = parameters.Modulus;
            Math.BigInteger q = parameters.SubgroupOrder;
			Math.BigInteger a = parameters.Base;
            int n = parameters.OrderBits;

            Math.BigInteger e, s; Primitives.Decode(
				signature, n, out e, out s);

			// Rejects a zero e or s, and any s with more than n bits or not below q.
			if (e.SignValue == 0 ||
				s.SignValue == 0 || s.BitLength > n || s.CompareTo(q) >= 0)
			    throw new InvalidSignatureException();

			arrU = e.ToByteArrayU(); Array.Reverse(arrU);
			// Array.Copy fills the front of r, so a short e is padded with trailing zeros to
			// (n+6)/8 bytes; for n = 256, 31 bytes become 32.
			if (arrU.Length < (n + 6) / 8)
			{
				 r = new byte[(n + 6) / 8];
				 Array.Copy(arrU, r, arrU.Length); arrU = r;
			}
			Math.BigInteger t = a.MontgomeryPower(s, p);
			Math.BigInteger u = this.publicKey.PublicValue.MontgomeryPower(e, p);
			Math.BigInteger z = t.MontgomeryMultiply(u, p);
			byte[] arrZ = z.ToByteArrayU(); Array.Reverse(arrZ);

            hashAlgorithm = new Aladdin.CAPI.STB.STB11761.Hash(parameters.ParameterBytes);
            hashAlgorithm.Init(); hashAlgorithm.Update(arrZ, 0, arrZ.Length);
        }

        public void Update(byte[] data, int dataOff, int dataLen)
        {
            hashAlgorithm.Update(data, dataOff, dataLen);
        }

        public bool Finish()
        {
			ISignParameters parameters =
				(ISignParameters)publicKey.KeyFactory.Parameters;

			int n = parameters.OrderBits;
			byte[] h = new byte[32]; hashAlgorithm.Finish(h, 0);

			// Corrigens: Alignment
			if ((n - 1) % 8 != 0)
			{
				int i = ((1 << ((n - 1) % 8)) - 1);
				h[(n - 1) / 8] &= (byte)i;
			}

            // h is not reversed here because arrU already holds e in the digest's byte order.
            return Tools.ArrayEquals(arrU, 0, h, 0, (n + 6) / 8);
        }
    }
}
