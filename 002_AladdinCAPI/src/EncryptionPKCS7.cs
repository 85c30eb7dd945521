/*
 * Adds PKCS#7-style padding before block encryption by wrapping another ITransform: Transform
 * passes data straight through, and Finish encrypts the whole blocks and then one padded final
 * block.
 */
using System;
using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using System.Security.Cryptography;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
    public class EncryptionPKCS7 : ITransform, IAlgorithm
    {
        private ITransform encryption;

        public EncryptionPKCS7(ITransform encryption)
        {
            this.encryption = encryption;
        }
        
        public int BlockSize { 
            [NoLog] get { return encryption.BlockSize; }
        }

        public void Init()
        {
            encryption.Init();
        }

        public int Transform(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            encryption.Transform(data, dataOff, dataLen, buf, bufOff);
            return dataLen;
        }

        public int Finish(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            int  bSize =  BlockSize;
            // Whole-block prefix of the input; e.g. bSize 8 and dataLen 13 give 8.
            int  outLen = (dataLen / bSize) * bSize;

            // Закодировать данные
            encryption.Transform(data, dataOff, outLen, buf, bufOff);
            dataOff += outLen; dataLen -= outLen;
            bufOff  += outLen;

            // Добавить последний блок
            Array.Copy(data, dataOff, buf, bufOff, dataLen);
            // Fills the tail with pad bytes equal to their count, so 5 leftover bytes get three
            // bytes of 3, and an exact multiple gets a full extra block of bSize.
            for (int i = dataLen; i < bSize; i++) buf[bufOff + i] = (byte)(bSize - dataLen);
            encryption.Transform(buf, bufOff, bSize, buf, bufOff);

            // Результат
            return outLen + bSize;
        }
    }
}
