using System;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Генератор ключевых пар провайдера

	public class KeyPairGenerator : ISoftwareKeyPairGenerator
	{
	// Провайдер и фабрика ключей
	protected Provider provider; protected IKeyFactory keyFactory;

	// Конструктор
	public KeyPairGenerator(Provider provider, IKeyFactory keyFactory)
		{
		this.provider = provider; this.keyFactory = keyFactory;
		}
	// Сгенерировать ключевую пару в контейнере или в контексте
	protected virtual KeyHandle Generate(Container container, uint keyType, uint keyFlags)
		{
		return provider.GenerateKey(container, keyType, keyFlags);
		}
	// Сгенерировать ключевую пару в контексте провайдера
	public virtual void Generate(KeyUsage keyUsage, out IPublicKey publicKey, out IPrivateKey privateKey)
		{
		Generate(keyUsage, KeyFlags.None, null, out publicKey, out privateKey); 
		}
	// Сгенерировать ключевую пару
	public virtual byte[] Generate(KeyUsage keyUsage, KeyFlags keyFlags, 
		Aladdin.CAPI.Container container, out IPublicKey publicKey, out IPrivateKey privateKey)
		{
		// ключи для расшифрования и согласования хранятся в слоте обмена
		uint keyType = ((keyUsage & KeyUsage.keyExchange) != 0) ? 
			(uint)AT.KEYEXCHANGE : (uint)AT.SIGNATURE;

		// признак экспортируемости (CRYPT_EXPORTABLE)
		uint flags = ((keyFlags & KeyFlags.Exportable) != 0) ? 1u : 0u;

		// сгенерировать ключевую пару
		KeyHandle hKeyPair = Generate((Container)container, keyType, flags); 
		try { 
			// получить открытый ключ
			publicKey = provider.ExportPublicKey(keyFactory, hKeyPair);

			// получить закрытый ключ
			privateKey = provider.GetPrivateKey(keyFactory, (Container)container, hKeyPair, keyType);
			}
		catch { hKeyPair.Destroy(); throw; }

		// вернуть идентификатор ключа
		return (container != null) ? Container.GetKeyID(keyType) : null; 
		}
	}
}
