/*
 * Derives a 32-byte key from a given key by computing an HMAC over a byte string built from a
 * label and seed. The HMAC uses the 256-bit GOST R 34.11-2012 hash. The constructor only stores
 * the context handle, label and seed, and each DeriveKey call creates its own HMAC object.
 */
using System;
using Aladdin.CAPI;
using Aladdin.CAPI.GOST.NortaVio.CSP.GOSTR3411;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOST28147
{
    public class DiversifyKey_2012 : IKeyDerive
    {
        public DiversifyKey_2012(Aladdin.CAPI.CSP.ContextHandle hContext, byte[] label, byte[] seed)
        {
            m_hContext = hContext;
            m_Label = label;
            m_Seed = seed;       
        }

        #region IKeyDerive Members

        public virtual int DeriveKeySize
        {
            get { return 32; }
        }

        public virtual int[] DeriveKeySizes
        {
            get { return new int[] { DeriveKeySize }; }
        }

        public virtual IKey DeriveKey(IKey key, int keySize)
        {
            IMac mac = new Hmac3411_12_256(m_hContext);

            byte[] vi = new byte[m_Seed.Length + m_Label.Length + 4];

            byte[] output = new byte[keySize];

            // Only 32 is accepted, and any other size throws ArgumentException.
            if (keySize != 32)
                throw new ArgumentException();

            // vi is laid out as 0x01, label, 0x00, seed, 0x01, 0x00. For example, a 4-byte label
            // and an 8-byte seed give 16 bytes, with the seed at indexes 6 to 13 and the final two
            // bytes at 14 and 15.
            vi[0] = 0x01;

            byte[] label = m_Label;
            Buffer.BlockCopy(label, 0, vi, 1, label.Length);
            int count = label.Length + 1;

            vi[count++] = 0;

            byte[] seed = m_Seed;
            Buffer.BlockCopy(seed, 0, vi, count, seed.Length);

            count += m_Seed.Length;

            vi[count]   = 0x01;
            vi[count+1] = 0;

            mac.Init(key);

            mac.Update(vi, 0, vi.Length);

            mac.Finish(output, 0);

            return Key.FromBinary(output);
        }

        #endregion


        private Aladdin.CAPI.CSP.ContextHandle m_hContext;

        private byte[] m_Label;
        private byte[] m_Seed;
    }
}
