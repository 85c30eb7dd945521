/*
 * IKeyRecieve adapter that keeps the provider it was made with and delegates decryption of the
 * key.
 */
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.STB.Elbezo.CSP.STB11762
{
    using CSP = Aladdin.CAPI.CSP;

    #region KeyRecieve

    public class KeyRecieve : Aladdin.CAPI.IKeyRecieve
    {
        #region Construction

        // конструктор
        public KeyRecieve(CSP.Provider provider) { this.provider = provider; }
        #endregion

        // расшифровать ключ на личном ключе
        public IKey Recieve(IPrivateKey privateKey, Aladdin.ASN1.ISO.AlgorithmIdentifier parameters, byte[] encryptedKey)
        {
            // A new Elbezo.STB11762.KeyRecieve is made per call, and its result is returned
            // unchanged.
            return new Elbezo.STB11762.KeyRecieve().Recieve(privateKey, parameters, encryptedKey); 
        }

        #region Data
        private CSP.Provider provider; 
        #endregion		
    }	
    #endregion
}
