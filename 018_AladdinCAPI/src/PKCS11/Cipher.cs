namespace Aladdin.CAPI.PKCS11
{
	///////////////////////////////////////////////////////////////////////////
	// Блочный алгоритм
	///////////////////////////////////////////////////////////////////////////
    public abstract class Cipher : Algorithm, ICipher
    {
        // установить параметры
        protected Cipher(Token token, uint algID, byte[] parameters) 
            
            : base(token, algID, parameters) {}

        // размер блока
        public abstract int BlockSize { get; }
        // размер ключа в битах
        public abstract int KeySize { get; }

        // атрибуты ключа
        public virtual IAttribute[] KeyAttributes
        {
            // атрибуты ключа
            get { return null; } 
        }
        // размеры ключей в битах
        public virtual int[] KeySizes
        {
            // размер ключа
            get { return new int[] { KeySize }; }
        }

        // получить алгоритм зашифрования
        public virtual ITransform GetEncryption(IKey key)
        {
            // инициализировать алгоритм
            return new Encryption(this, key);
        }
        // получить алгоритм расшифрования
        public virtual ITransform GetDecryption(IKey key)
        {
            // инициализировать алгоритм
            return new Decryption(this, key);
        }
    }
}
