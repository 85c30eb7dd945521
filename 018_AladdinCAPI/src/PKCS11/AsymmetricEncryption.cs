namespace Aladdin.CAPI.PKCS11
{
	///////////////////////////////////////////////////////////////////////////
    // Асимметричное шифрование
	///////////////////////////////////////////////////////////////////////////
    public abstract class AsymmetricEncryption : Algorithm, IAsymmetricEncryption
    {
        // установить параметры
        protected AsymmetricEncryption(Token token, uint algID, byte[] parameters) 
            
            : base(token, algID, parameters) {}

        // закодировать данные
        protected virtual byte[] EncodeData(IKeyFactory keyFactory, byte[] data)
        {   
            // результат по умолчанию
            return data;
        }
        // зашифровать данные
        public abstract byte[] Encrypt(IPublicKey key, IRand rand, byte[] data);
    };
}
