/*
 * Block cipher over a GOST28147 BlockEngine bound to the given context, with mode, padding and IV
 * handed to the base.
 */
using System; 
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.STB.Elbezo.CSP.GOST28147
{    
    using CSP = Aladdin.CAPI.CSP;

    #region BlockCipher

    public class BlockCipher : CSP.BlockCipher
    {
        #region Construction

        // конструктор
        public BlockCipher(ContextHandle hContext, String sboxOID, 
            CipherMode mode, PaddingMode padding, byte[] iv) 
            : base(
            new BlockEngine(hContext), 
            mode, padding, iv) { this.sboxOID = sboxOID; }
        #endregion

        #region Data
        /// <summary>
        /// Set from the ParamSet of the decoded CipherParameters when the providers create this
        /// cipher.
        /// </summary>
        private String sboxOID; 
        #endregion
    }
    #endregion
}
