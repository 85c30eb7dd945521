/*
 * Strips PKCS#7-style padding after block decryption by wrapping another ITransform and holding
 * back the last decrypted block of each non-empty chunk in lastBlock. Finish decrypts the
 * remainder, checks the held block's final byte as a pad length and emits only its data prefix.
 * Init resets the held block between messages.
 */
using System;
using System.IO;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
	public class DecryptionPKCS7 : ITransform, IAlgorithm
	{
		private ITransform decryption;

        private byte[]     lastBlock;

        public DecryptionPKCS7(ITransform decryption)
        {	
            this.decryption = decryption;
            this.lastBlock  = null;
        }

        public int BlockSize {
            [NoLog] get { return decryption.BlockSize; }
        }

        public void Init()
        {
            decryption.Init();
            
            lastBlock = null;
        }

        public int Transform(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            int blockSize = BlockSize;
            
            // В режиме CBC дешифрование последнего блока откладывается

            if (dataLen == 0) return 0;

            // Offset of the last whole block in the chunk; e.g. dataLen 48 and blockSize 16 give
            // 32, so 32 bytes are decrypted directly and the final 16 are held back.
            int blockOff = (dataLen - 1) / blockSize * blockSize;

            if (lastBlock != null)
            {
                // The block held from the previous call is emitted first, which keeps the output
                // in input order.
                Array.Copy(lastBlock, 0, buf, bufOff, blockSize);

                bufOff += blockSize;

                decryption.Transform(data, dataOff, blockOff, buf, bufOff);
                
                Array.Copy(data, dataOff + blockOff, lastBlock, 0, blockSize);
                // The held block is decrypted in place after the earlier blocks, so the inner
                // transform sees the data in order.
                decryption.Transform(lastBlock, 0, lastBlock.Length, lastBlock, 0);

                return dataLen;
            }

            decryption.Transform(data, dataOff, blockOff, buf, bufOff);

            lastBlock = new byte[blockSize];
            Array.Copy(data, dataOff + blockOff, lastBlock, 0, blockSize);
            decryption.Transform(lastBlock, 0, lastBlock.Length, lastBlock, 0);
            
            return blockOff;
        }

        public int Finish(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            if (dataLen == 0 && lastBlock == null)   throw new InvalidDataException();

            int blockSize = BlockSize;

            if (dataLen % blockSize != 0)            throw new InvalidDataException();
            
            // Расшифровать накопленные данные
            int outLen = Transform(data, dataOff, dataLen, buf, bufOff);

            // Убрать добивку
            if (lastBlock[blockSize-1] == 0 || lastBlock[blockSize-1] > blockSize) throw new InvalidDataException();

            // A pad value n in 1..blockSize leaves blockSize - n data bytes; e.g. blockSize 16 and
            // a last byte of 4 copy 12 bytes.
            int extraLen = blockSize - lastBlock[blockSize-1];

            Array.Copy(lastBlock, 0, buf, bufOff + outLen, extraLen);

            // Результат
            return outLen + extraLen;
        }
	}
}
