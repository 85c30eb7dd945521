using System;

namespace Aladdin.CAPI.STB.BELT
{
    public class Imito : BlockMac, IHashTransform
    {
        public Imito()
        {
            // The chaining state holds one full cipher block, even though only HashSize bytes are
            // returned.
            hash = new byte[BlockSize];

            base.Construct(this);
        }

        public int BlockSize { get { return 16; } }

        // длина MAC-кода
        public override int HashSize { get { return 8; } }

        // длина ключа
        public override int KeySize { get { return 32; } }

        // инициализация алгоритма
        public override void Init(IKey key)
        {
            // выполнить инициализацию блочного MAC
            base.Init(key);

            // выполнить создание блочного шифра
            encryption = BlockEngine.Instance.GetEncryption(key);

            // сбросить внутреннее состояние
            for (int i = 0; i < hash.Length; i++) hash[i] = 0;
        }

        // выработка очередного блока
        public void Transform(byte[] data, int dataOff)
        {
            // выполнить обработку очередного блока
            for (int i = 0; i < hash.Length; i++) hash[i] ^= data[dataOff + i];
            encryption.Transform(hash, 0, hash, 0);
        }

        // выработка хэш-кода
        public int Finish(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            // выполнить дополнение
            byte[] temp = new byte[BlockSize];
            // temp = r, the encrypted zero block; the last block is added to the state
            encryption.Transform(temp, 0, temp, 0);
            for (int i = 0; i < dataLen; i++) hash[i] ^= data[dataOff + i];
            // A short tail gets a 0x80 marker at offset dataLen. A full 16-byte tail takes the
            // other branch, with no marker.
            if (dataLen < hash.Length)
            {
                // заполнить дополнительное значение
                hash[dataLen] ^= 0x80;

                // выполнить сложение по модулю 2
                for (int i = 0; i < 4; i++)
                {
                    hash[i + 4] ^= temp[i];
                    hash[i + 8] ^= temp[i + 4];
                    hash[i + 12] ^= temp[i + 8];
                    hash[i] ^= temp[i + 12];
                    hash[i] ^= temp[i];
                }
            }
            else
            {
                // выполнить сложение по модулю 2
                for (int i = 0; i < 4; i++)
                {
                    hash[i] ^= temp[i + 4];
                    hash[i + 4] ^= temp[i + 8];
                    hash[i + 8] ^= temp[i + 12];
                    hash[i + 12] ^= temp[i];
                    hash[i + 12] ^= temp[i + 4];
                }
            }

            // зашифровать результат
            encryption.Transform(hash, 0, hash, 0);

            // скопировать результат
            Array.Copy(hash, 0, buf, bufOff, HashSize);

            // вернуть размер MAC-кода
            return HashSize;
        }

        // блочный вариант
        private IBlockTransform encryption;
        /// <summary>
        /// This is reset to zeros by Init, so each Init starts a new MAC over the same key.
        /// </summary>
        private byte[] hash;
    }
}
