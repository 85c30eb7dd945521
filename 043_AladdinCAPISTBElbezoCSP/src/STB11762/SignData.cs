/*
 * Four data signer and verifier classes that differ only in the hash object they open. The
 * STB11761 pair seeds STB11761.Hash with Sign.ParameterBytes from the key factory's parameters,
 * while the BelT pair uses BelT.Hash and ignores the key factory. All four read AlgID from SignID
 * of this namespace's Provider, giving 8233 with ProviderFull and 8237 with ProviderPro. Each
 * wrapper hash is disposed once Construct returns, so only the HashHandle reaches the base class.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.STB.Elbezo;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.STB.Elbezo.CSP.STB11762
{
    using STB11761;
    using BelT;
    using CSP = Aladdin.CAPI.CSP;

    #region SignDataSTB11761 

    /// <summary>
    /// keyFactory.Parameters must implement Elbezo.STB11762.IParameters, or the cast in CreateHash
    /// throws InvalidCastException.
    /// </summary>
    public class SignDataSTB11761 : CSP.SignData
    {
        #region Construction

        // конструктор
        public SignDataSTB11761(CSP.Provider provider) 
            : base(provider) {}            
        #endregion

        #region abstract SignData Members

        /// <summary>
        /// Throws InvalidCastException if provider is not this namespace's Provider.
        /// </summary>
        protected override uint AlgID { get { return ((Provider)provider).SignID; } }

        // создать хэш-объект
        protected override HashHandle CreateHash(ContextHandle hContext, IKeyFactory keyFactory)
        {
            // взять параметры подписания
            Elbezo.STB11762.IParameters parameters = (Elbezo.STB11762.IParameters)keyFactory.Parameters;

            // взять стартовое значение
            byte[] H = parameters.Sign.ParameterBytes;

            // создать объект хэширования
            using (var hash = new STB11761.Hash(hContext, H))
            {
                // инициализировать хэширование
                return hash.Construct();  
            }            
        }     
        #endregion
    }
    #endregion
    
    #region VerifyDataSTB11761

    /// <summary>
    /// Seeds the hash exactly as SignDataSTB11761 does, so the same key parameters give the same
    /// digest for the same data.
    /// </summary>
    public class VerifyDataSTB11761 : CSP.VerifyData
    {
        #region Construction

        // конструктор
        public VerifyDataSTB11761(CSP.Provider provider) 
            : base(provider) {}            
        #endregion

        #region abstract VerifyData Members

        /// <summary>
        /// Same id as the signer, so a signature made under a provider is checked with that
        /// provider's SignID.
        /// </summary>
        protected override uint AlgID { get { return ((Provider)provider).SignID; } }

        // создать хэш-объект
        protected override HashHandle CreateHash(ContextHandle hContext, IKeyFactory keyFactory)
        {
            // взять параметры подписания
            Elbezo.STB11762.IParameters parameters = (Elbezo.STB11762.IParameters)keyFactory.Parameters;

            // взять стартовое значение
            byte[] H = parameters.Sign.ParameterBytes;

            // создать объект хэширования
            using (var hash = new STB11761.Hash(hContext, H))
            {
                // инициализировать хэширование
                return hash.Construct();  
            }            
        }     
        #endregion
    }
    #endregion

    #region SignDataBelT 

    /// <summary>
    /// ProviderPro creates this for the OID ending in 1.43; ProviderFull never does.
    /// </summary>
    public class SignDataBelT : CSP.SignData
    {
        #region Construction

        // конструктор
        public SignDataBelT(CSP.Provider provider) 
            : base(provider) {}            
        #endregion

        #region abstract SignData Members

        protected override uint AlgID { get { return ((Provider)provider).SignID; } }

        // создать хэш-объект
        protected override HashHandle CreateHash(ContextHandle hContext, IKeyFactory keyFactory)
        {
            // создать объект хэширования
            using (var hash = new BelT.Hash(hContext)) 
            {          
                // инициализировать хэширование
                return hash.Construct();  
            }            
        }    
        #endregion
    }
    #endregion

    #region VerifyDataBelT

    /// <summary>
    /// Counterpart of SignDataBelT, created by ProviderPro for the same OID ending in 1.43.
    /// </summary>
    public class VerifyDataBelT : CSP.VerifyData
    {
        #region Construction

        // конструктор
        public VerifyDataBelT(CSP.Provider provider) 
            : base(provider) {}            
        #endregion

        #region abstract VerifyData Members

        protected override uint AlgID { get { return ((Provider)provider).SignID; } }

        // создать хэш-объект
        protected override HashHandle CreateHash(ContextHandle hContext, IKeyFactory keyFactory)
        {
            // создать объект хэширования
            using (var hash = new BelT.Hash(hContext)) 
            {          
                // инициализировать хэширование
                return hash.Construct();  
            }            
        }     
        #endregion
    }
    #endregion
}
