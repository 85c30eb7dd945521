namespace Aladdin.CAPI.PKCS11
{
	///////////////////////////////////////////////////////////////////////////
    // Вычисление ключа
	///////////////////////////////////////////////////////////////////////////
    public abstract class KeyDerive : Algorithm, IKeyDerive
    {
        // установить параметры
        protected KeyDerive(Token token, uint algID, byte[] parameters) 
            
            : base(token, algID, parameters) {}

        // размер вычисляемого ключа в битах
        public abstract int DeriveKeySize { get; }
        // размеры вычисляемых ключей в битах
        public virtual int[] DeriveKeySizes
        {
            // размеры вычисляемых ключей в битах
            get { return new int[] { DeriveKeySize }; }
        }

        // атрибуты вычисляемого ключа
        protected virtual IAttribute[] KeyAttributes
        {
            // атрибуты вычисляемого ключа
            get { return null; } 
        }

        // атрибуты вычисляемого ключа
        protected virtual IAttribute[] Attributes
        {
            // атрибуты вычисляемого ключа
            get { return null; } 
        }

        // вычислить ключ
        public abstract IKey DeriveKey(IKey key, int keySize);
    }
}
