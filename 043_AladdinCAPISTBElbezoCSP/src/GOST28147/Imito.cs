/*
 * MAC over a provider context. Keys go through a new GOST28147 BlockEngine, so they follow the
 * cipher's key path, and each MAC object is a hash handle with id 32815 bound to that key.
 */
using System;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.STB.Elbezo.CSP.GOST28147
{
    using CSP = Aladdin.CAPI.CSP;

    #region Imito
    
    public class Imito : CSP.Mac
    {
        #region Construction

        // конструктор
        public Imito(ContextHandle hContext, String sboxOID) 
            : base(hContext)
        {
            // сохранить переданные параметры
            try { this.sboxOID = sboxOID;
            }
            catch { Dispose(true); throw; }
        }
        #endregion

        #region IHash Members
     
        public override int HashSize { get { return 4; } }
        /// <summary>
        /// Equals BlockEngine.KeySize, since ConstructKey delegates to it.
        /// </summary>
        public override int KeySize { get { return 32; } } 

        // создать ключ
        public override KeyHandle ConstructKey(byte[] key) { return new BlockEngine(hContext).ConstructKey(key); }

        /// <summary>
        /// A fresh handle is created on every call, always with flags 0.
        /// </summary>
        public override HashHandle Construct(KeyHandle hKey)
        {
            // создать алгоритм хэширования
            return hContext.CreateHash(32815, hKey, 0);
        }
        #endregion
        
        #region Data
        private String sboxOID; 
        #endregion
    }
    #endregion
}
