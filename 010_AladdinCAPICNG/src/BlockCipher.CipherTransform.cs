using System;

namespace Aladdin.CAPI.CNG
{
    internal partial class CipherEncryption
    {
        // зашифровать полные блоки
        public virtual int Transform(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            // проверить наличие данных
            if (dataLen == 0) return 0; 
            // зашифровать данные (синхропосылка изменяется на месте)
            return (int)hKey.Encrypt(iv, data, (uint)dataOff, (uint)dataLen, 0, buf, (uint)bufOff);
        }
    }
    internal partial class CipherDecryption
    {
        // расшифровать полные блоки
        public virtual int Transform(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            // без дополнения расшифровать все блоки
            if (cipher.Padding != PaddingMode.PKCS7) { if (dataLen == 0) return 0; 
                return (int)hKey.Decrypt(iv, data, (uint)dataOff, (uint)dataLen, 0, buf, (uint)bufOff);
            }
            // проверить наличие данных
            if (dataLen == 0) return 0; int len = 0; 

            // расшифровать отложенный блок
            if (lastBlock != null) { len = (int)hKey.Decrypt(iv, lastBlock, 0, (uint)BlockSize, 0, buf, (uint)bufOff); }

            // расшифровать все блоки, кроме последнего
            if (dataLen > BlockSize) len += (int)hKey.Decrypt(iv, data, 
                (uint)dataOff, (uint)(dataLen - BlockSize), 0, buf, (uint)(bufOff + len)); 

            // отложить последний блок (он содержит дополнение)
            lastBlock = new byte[BlockSize]; 
            Array.Copy(data, dataOff + dataLen - BlockSize, lastBlock, 0, BlockSize); return len;
        }
    }
}
