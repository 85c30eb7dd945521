using System;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Закрытый ключ провайдера

	public class PrivateKey : Aladdin.CAPI.PrivateKey
	{
	// Контейнер, описатель и тип ключа
	private Container container; private KeyHandle hKeyPair; private uint keyType;

	// Ключ в контейнере
	public PrivateKey(Container container, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType)
		: base(container.Info.Store.Provider, keyFactory)
		{
		this.container = container; this.hKeyPair = hKeyPair; this.keyType = keyType;
		}
	// Ключ в контексте провайдера
	public PrivateKey(Provider provider, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType)
		: base(provider, keyFactory)
		{
		this.container = null; this.hKeyPair = hKeyPair; this.keyType = keyType;
		}
	// Описатель, контейнер и тип ключа
	public KeyHandle Handle    { get { return hKeyPair;  } }
	public Container Container { get { return container; } }
	public uint      KeyType   { get { return keyType;   } }

	// Освободить ключ
	public override void Dispose() { hKeyPair.Destroy(); }
	}
}
