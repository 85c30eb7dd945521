using System;

namespace Aladdin.CAPI.ANSI
{
    // PKCS#12-алгоритм шифрования на пароле (PKCS#12, приложение B)
    public abstract class PBESPKCS12 : ICipher
    {
        // конструктор
        protected PBESPKCS12(IHash hashAlgorithm, byte[] salt, int iterations)
        {
            // создать алгоритмы вывода ключа (ID = 1) и синхропосылки (ID = 2)
            keyDerive = new PBKDFPKCS12(hashAlgorithm, salt, iterations, 1);
            ivDerive  = new PBKDFPKCS12(hashAlgorithm, salt, iterations, 2);
        }
        // создать алгоритм шифрования
        protected abstract ICipher CreateCipher(byte[] iv);

        // размер ключа
        protected abstract int KeyLength { get; }
        // размер блока
        protected abstract int BlockLength { get; }

        // размер ключей
        public int KeySize { get { return -1; } }
        // размер ключей задается алгоритмом
        public int[] KeySizes { get { return new int[0] {}; } }

        // получить алгоритм зашифрования
        public ITransform GetEncryption(IKey password)
        {
            // получить ключ и синхропосылку
            IKey key = keyDerive.DeriveKey(password, KeyLength);
            byte[] iv = ivDerive.DeriveKey(password, BlockLength).Value;

            // получить алгоритм
            return CreateCipher(iv).GetEncryption(key);
        }
        // получить алгоритм расшифрования
        public ITransform GetDecryption(IKey password)
        {
            // получить ключ и синхропосылку
            IKey key = keyDerive.DeriveKey(password, KeyLength);
            byte[] iv = ivDerive.DeriveKey(password, BlockLength).Value;

            // получить алгоритм
            return CreateCipher(iv).GetDecryption(key);
        }
        // алгоритмы вывода ключа и синхропосылки
        private IKeyDerive keyDerive; private IKeyDerive ivDerive;
    }
}
