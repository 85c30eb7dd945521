/*
 * Encrypts whole blocks in CBC mode: each plaintext block is XORed into the chaining value, which
 * is then encrypted in place and emitted as the ciphertext block. Because the result stays in iv,
 * it becomes the chaining value for the next block, starting from a clone of the supplied IV.
 */
using System;
using System.IO;
using Aladdin.Logging;
namespace Aladdin.CAPI
{
    #region EncryptionCBC

    public class EncryptionCBC : BlockMode
    {
        #region Constructor

        [PublicAspect]
        public EncryptionCBC(IBlockEngine engine, IKey key, byte[] iv) : base(engine, key)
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
            for (int i = 0; i < iv.Length; i++)
                iv[i] ^= data[dataOff + i];
            // Encrypting iv in place leaves the new ciphertext block there, ready both for output
            // and for chaining the next block.
            encryption.Transform(iv, 0, iv, 0);

            // выводим результат
            Array.Copy(iv, 0, buf, bufOff, iv.Length);

            // выдать пред. ключ
            return key;
        }
        #endregion

        #region Finish

        /// <summary>
        /// Lengths that are not whole blocks throw InvalidDataException; otherwise dataLen is
        /// returned, since all input has been output.
        /// </summary>
        [PublicAspect]
        public override int Finish(
            byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            // проверить длину данных
            if (dataLen % BlockSize != 0) throw new InvalidDataException();

            // обработать данные
            Transform(data, dataOff, dataLen, buf, bufOff);

            // все данные обработаны
            return dataLen;
        }
        #endregion

        #region Protected

        protected IBlockTransform encryption; // режим шифрования
        protected byte[] iv; // инициализационный вектор
        #endregion
    }
    #endregion
}
