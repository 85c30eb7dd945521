namespace Aladdin.CAPI
{
    /// <summary>
    /// Алгоритм шифрования на пароле PBES2 (RFC 2898 PKCS#5).
    /// </summary>
    public class PBES2 : ICipher
    {
        // конструктор
        public PBES2(IKeyDerive keyDerive, ICipher cipher)
        {
            this.keyDerive = keyDerive; this.cipher = cipher; 
        }
        // размер ключа зависит от пароля
        public int KeySize { get { return -1; } }

        // поддерживаемые размеры ключей
        public int[] KeySizes { get { return new int[0]; } }

        // получить алгоритм зашифрования
        public ITransform GetEncryption(IKey password)
        {
            return cipher.GetEncryption(DeriveKey(password));
        }
        // получить алгоритм расшифрования
        public ITransform GetDecryption(IKey password)
        {
            return cipher.GetDecryption(DeriveKey(password));
        }
        // синтезировать ключ шифрования
        private IKey DeriveKey(IKey password)
        {
            // размер ключа задается алгоритмом вывода, иначе алгоритмом шифрования
            int keySize = keyDerive.DeriveKeySize; if (keySize <= 0) keySize = cipher.KeySize;

            // синтезировать ключ
            return keyDerive.DeriveKey(password, keySize);
        }
        // алгоритм вывода ключа и шифрования
        private IKeyDerive keyDerive; private ICipher cipher;
    }
}
