using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI
{
    /**
     * Pseudorandom function based on HMAC.
     */
    public class PRFHMAC : IPRF 
    {
        /**
         * Constructs PRF.
         * @param algorithm MAC algorithm.
         */
        public PRFHMAC(IMac algorithm)
        {
            this.algorithm = algorithm;
        }

        public int OutputBlockSize 
        {
            // This reports the MAC's hash size, which is the length of one MAC value and so of
            // each Generate result.
            get { return algorithm.HashSize; }
        }

        public byte[] Generate(IKey key, byte[] data)
        {
            // The whole data array is authenticated under the key, so data must not be null.
            return Crypto.MacData(algorithm, key, data, 0, data.Length); 
        }

        // Algorithm
        private IMac algorithm;
    }
}
