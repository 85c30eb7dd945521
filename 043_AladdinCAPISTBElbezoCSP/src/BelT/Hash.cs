/*
 * Describes a 32-byte hash with 32-byte blocks whose hash objects come straight from the shared
 * provider context.
 */
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.STB.Elbezo.CSP.BelT
{
    using CSP = Aladdin.CAPI.CSP;

    #region Hash

    public class Hash : CSP.Hash 
    { 
        #region Construction

        // конструктор
        public Hash(ContextHandle hContext) 
            : base(hContext) {}

        #endregion

        #region CSP.Hash Members

        public override int BlockSize { get { return 32; } }
        public override int HashSize { get { return 32; } }

        // создать объект хэширования
        public override HashHandle Construct() 
        { 
            // Each call makes a fresh object with id 32819 and no key; SignHash and VerifyHash
            // open the same id directly.
            return hContext.CreateHash(32819, 
                KeyHandle.Zero, 0); 
        }
        #endregion
    }
    #endregion
}
