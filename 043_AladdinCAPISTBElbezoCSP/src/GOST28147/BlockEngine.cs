/*
 * Block engine of 8-byte blocks and 32-byte keys that builds key handles through the base
 * ConstructKey on its own context.
 */
using System.Runtime.CompilerServices;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.STB.Elbezo.CSP.GOST28147
{
    using CSP = Aladdin.CAPI.CSP;

    #region BlockEngine

    public class BlockEngine : CSP.BlockEngine
    {
        #region Construction

        // конструктор по умолчанию
        public BlockEngine(ContextHandle hContext) 
            : base(hContext) {}

        #endregion

        #region IBlockEngine Members

        public override int BlockSize { get { return 8; } }
        public override int KeySize { get { return 32;} } 
        
        // создать ключ
        public override KeyHandle ConstructKey(byte[] key)
        {
            // указать алгоритм ГОСТ 28147
            return ConstructKey(hContext, 26154, key);
        }
        /// <summary>
        /// Same path with a caller-chosen algorithm id; the one-argument overload fixes the id at
        /// 26154, and Imito builds its keys through that overload.
        /// </summary>
        public KeyHandle ConstructKey(uint algID, byte[] key)
        {
            // указать алгоритм явно
            return ConstructKey(hContext, algID, key);
        }
        #endregion
    } 
    #endregion
}
