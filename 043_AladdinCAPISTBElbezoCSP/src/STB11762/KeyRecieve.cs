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

        #region Data
        private CSP.Provider provider; 
        #endregion		
    }	
    #endregion
}
