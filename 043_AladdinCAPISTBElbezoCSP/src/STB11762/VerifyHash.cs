/*
 * Verifies a signature over a precomputed hash under the provider's SignID. The hash handle is
 * chosen by the hash algorithm OID, with 1.10 giving id 32808 and 1.42 giving 32819, and any other
 * OID throws NotSupportedException.
 */
using System;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.STB.STB11762;

namespace Aladdin.CAPI.STB.Elbezo.CSP.STB11762 
{
    using STB11761; 
    using CSP = Aladdin.CAPI.CSP;
    
    #region VerifyHash

    /// <summary>
    /// ProviderPro maps verification OIDs ending in 1.31 and 1.35 both here, so AlgID comes out as
    /// 8237 either way.
    /// </summary>
    public class VerifyHash : CSP.VerifyHash
    {
        #region Construction

        // конструктор
        public VerifyHash(CSP.Provider provider) 
            : base(provider) {}
        #endregion

        #region abstract VerifyDataCSP Members

        protected override uint AlgID { get { return ((Provider)provider).SignID; } }
        /// <summary>
        /// No start value is set on the 32808 handle, matching SignHash.
        /// </summary>
        protected override HashHandle CreateHash(
            ContextHandle hContext, AlgorithmIdentifier hashAgorithm)
        {
            // для алгоритма хэширования STB 11761
            if (hashAgorithm.Algorithm.Value == "1.3.6.1.4.1.12656.1.10")
            {
                // создать алгоритм хэширования
                return hContext.CreateHash(32808, 
                    KeyHandle.Zero, 0);                
            }
            // для алгоритма хэширования бЕЛТ
            if (hashAgorithm.Algorithm.Value == "1.3.6.1.4.1.12656.1.42")
            {
                // создать алгоритм хэширования
                return hContext.CreateHash(32819, 
                    KeyHandle.Zero, 0);                
            }
            // вернуть ошибку
            throw new NotSupportedException();
        }
        #endregion
    }
    #endregion
}
