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

        #region Data
        private CSP.Provider provider; 
        #endregion		
    }	
    #endregion
}
