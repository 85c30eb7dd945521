/*
 * Creates key pairs through the provider only when the provider's key factory parameters equal the
 * generator's key factory parameters, compared in their ASN.1 encodable form.
 */
using System;

using Aladdin.CAPI.STB.Elbezo.CSP.STB11762;

////////////////////////////////////////////////////////////////////////////
namespace       Aladdin.CAPI.STB.Elbezo.CSP.STB11762
{
    ////////////////////////////////////////////////////////////////////////
	// Генератор ключевых пар
	////////////////////////////////////////////////////////////////////////
    public class KeyPairGenerator : Aladdin.CAPI.CSP.KeyPairGenerator
    {
        public KeyPairGenerator(Aladdin.CAPI.CSP.Provider provider, IKeyFactory keyFactory) : base(provider, keyFactory) {}

        /// <summary>
        /// The provider must be this namespace's Provider type, or the cast fails. If the
        /// parameters differ, NotSupportedException is thrown before the provider creates any key
        /// in the container. Otherwise the key type and flags pass unchanged to GenerateKey.
        /// </summary>
        protected override Aladdin.CAPI.CSP.KeyHandle Generate(Aladdin.CAPI.CSP.Container container, uint keyType, uint keyFlags)
        {
            // получить параметры фабрики ключей провайдера
            ASN1.IEncodable parameters1 = ((Provider)provider).KeyFactory.Parameters.Encodable; 
        
            // получить вычислимые параметры генератора
            ASN1.IEncodable parameters2 = keyFactory.Parameters.Encodable; 

            // проверить эквивалентность параметров
            if (!parameters1.Equals(parameters2)) 
                throw new NotSupportedException();

            // сгенерировать ключи
            return provider.GenerateKey(container, keyType, keyFlags); 
        }
    }
}
