/*
 * IKeyTransmit adapter that keeps the provider it was made with and delegates encryption of the
 * key.
 */
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.STB.Elbezo.CSP.STB11762
{
    using CSP = Aladdin.CAPI.CSP;

    #region KeyTransmit

    public class KeyTransmit : Aladdin.CAPI.IKeyTransmit
    {
        #region Construction

        // конструктор
        public KeyTransmit(CSP.Provider provider) { this.provider = provider; }
        #endregion

        // зашифровать ключ на открытом ключе получателя
        public byte[] Transmit(IPublicKey publicKey, IRand rand, IKey key, out Aladdin.ASN1.ISO.AlgorithmIdentifier parameters)
        {
            // A new Elbezo.STB11762.KeyTransmit is made per call; it fills parameters, and the
            // encrypted bytes are returned unchanged.
            return new Elbezo.STB11762.KeyTransmit().Transmit(publicKey, rand, key, out parameters); 
        }

        #region Data
        private CSP.Provider provider; 
        #endregion		
    }	
    #endregion
}
