namespace Aladdin.CAPI.PKCS11
{
	///////////////////////////////////////////////////////////////////////////
    // Асимметричное расшифрование
	///////////////////////////////////////////////////////////////////////////
    public abstract class AsymmetricDecryption : Algorithm, IAsymmetricDecryption
    {
        // установить параметры
        protected AsymmetricDecryption(Token token, uint algID, byte[] parameters) 
            
            : base(token, algID, parameters) {}

        // раскодировать данные
        protected virtual byte[] DecodeData(IKeyFactory keyFactory, byte[] data)
        {
            // результат по умолчанию
            return data;
        }

        // расшифровать данные
        public abstract byte[] Decrypt(IPrivateKey key, byte[] data);
    }
}
