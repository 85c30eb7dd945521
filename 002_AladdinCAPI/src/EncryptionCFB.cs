/*
 * Encrypts data in CFB mode with full-block feedback: the feedback register starts as a clone of
 * the IV, is encrypted, and is XORed with the plaintext. The resulting ciphertext block becomes
 * the next register value.
 */
using System;
using Aladdin.Logging;
namespace Aladdin.CAPI
{
    #region EncryptionCFB

    public class EncryptionCFB : BlockMode
    {
        #region Constructor

        [PublicAspect]
        public EncryptionCFB(IBlockEngine engine, IKey key, byte[] iv) : base(engine, key) 
            {this.iv = (byte[])iv.Clone();}

        #endregion

        #region Init

        [PublicAspect]
        protected override void Init(IKey key) 
            {encryption = BlockEngine.GetEncryption(key);}

        #endregion

        #region BlockTransform
    
        [PublicAspect]
        protected override IKey BlockTransform(
            IKey key, byte[] data, int dataOff, byte[] buf, int bufOff)
        {
            // обрабатываем блок
            encryption.Transform(iv, 0, iv, 0);
            // After the XOR, iv holds the ciphertext block, which is copied to buf and also fed
            // back for the next block.
            for (int i = 0; i < iv.Length; i++)
                iv[i] ^= data[dataOff + i];

            // выводим результат
            Array.Copy(iv, 0, buf, bufOff, iv.Length);

            // выдать пред. ключ
            return key;
        }
        #endregion

        #region Protected

        protected IBlockTransform encryption; // режим шифрования
        protected byte[] iv; // инициализационный вектор
        #endregion
    }
    #endregion
}
