/*
 * Decrypts whole blocks in CBC mode: each ciphertext block goes through the engine's decryption
 * transform and is XORed with the previous ciphertext block, with the IV used for the first block.
 * The cloned iv array is overwritten after every block, so it always holds the chaining value for
 * the next one.
 */
using System;
using System.IO;
using Aladdin.Logging;
namespace Aladdin.CAPI
{
    #region DecryptionCBC

    public class DecryptionCBC : BlockMode
    {
        #region Constructor

        /// <summary>
        /// Cloning leaves the caller's IV untouched while iv is overwritten block by block.
        /// </summary>
        [PublicAspect]
        public DecryptionCBC(IBlockEngine engine, IKey key, byte[] iv) : base(engine, key)
            {this.iv = (byte[])iv.Clone();}

        #endregion

        #region Init

        [PublicAspect]
        protected override void Init(IKey key)
            {decryption = BlockEngine.GetDecryption(key);}

        #endregion

        #region BlockTransform
    
        [PublicAspect]
        protected override IKey BlockTransform(
            IKey key, byte[] data, int dataOff, byte[] buf, int bufOff)
        {
            // сохранить данные
            byte[] tb = new byte[iv.Length];
            // The ciphertext is saved first because buf may be the same array as data, and writing
            // the plaintext there would erase this chaining value.
            Array.Copy(data, dataOff, tb, 0, iv.Length);

            // обрабатываем блок
            decryption.Transform(data, dataOff, buf, bufOff);
            for (int i = 0; i < iv.Length; i++)
                buf[bufOff + i] ^= iv[i];

            // выводим результат
            Array.Copy(tb, 0, iv, 0, iv.Length);

            // выдать пред. ключ
            return key;
        }
        #endregion

        #region Finish

        /// <summary>
        /// The length must be a multiple of BlockSize: with 16-byte blocks, 32 bytes pass and 20
        /// bytes throw; no padding is removed.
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

        protected IBlockTransform decryption; // режим расшифрования
        protected byte[] iv; // инициализационный вектор
        #endregion
    }
    #endregion
}
