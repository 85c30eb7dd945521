/*
 * 32-byte hash whose every handle is created with id 32808 and then seeded with the start bytes
 * given to the constructor. The providers pass 32 bytes of 0xAA, and the data signers pass the
 * key's Sign.ParameterBytes.
 */
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.STB.Elbezo.CSP.STB11761
{
    using CSP = Aladdin.CAPI.CSP;

    #region Hash

    public class Hash : CSP.Hash 
    { 
        #region Construction

        // конструктор
        public Hash(ContextHandle hContext, byte[] start) 
            : base(hContext)
        {
            // сохранить переданные параметры
            try { this.start = start; 
            }
            catch { Dispose(true); throw; }
        }
        #endregion

        #region CSP.Hash Members

        public override int BlockSize { get { return 32; } }
        public override int HashSize { get { return 32; } }

        // создать объект хэширования со стартовым значением (HP_HASHSTARTVECT)
        public override HashHandle Construct() 
        { 
            HashHandle hHash = hContext.CreateHash(32808, KeyHandle.Zero, 0); 
            
            // On a failed SetParam the new handle is destroyed before rethrowing, so the caller
            // never receives an unseeded handle.
            try { Handle.SetParam(hHash, 8, start, 0); } catch { hHash.Destroy(); throw; } return hHash; 
        }
        #endregion

        #region Data
        private byte[] start; 
        #endregion
    }
    #endregion
}
