using System;

using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.CAPI;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Генерация и проверка подписи

	public abstract class SignHash : ISignHash
	{
	// Криптопровайдер
	protected Provider provider = null;

	// Идентификатор алгоритма подписи
	protected abstract uint AlgID { get; }

	// Создать хэширование
	protected abstract HashHandle CreateHash(
		ContextHandle hContext, AlgorithmIdentifier parameters);

	// Конструктор
	protected SignHash(Provider provider) { this.provider = provider; }

	// Получить значение подписи
	protected virtual byte[] EncodeSignature(IKeyFactory keyFactory, byte[] signature)
		{
		// по умолчанию - без изменений
		return signature;
		}

	// Выработать подписи
	public virtual byte[] Sign(IPrivateKey privateKey, IRand rand, 
		AlgorithmIdentifier hashAgorithm, byte[] hash)
		{
		// Преобразовать секретный ключ
		PrivateKey key = provider.ConvertKey(privateKey, KeyUsage.digitalSignature);

		// Создать хэширование
		using (HashHandle hHash = CreateHash(key.Container.Handle.Context, hashAgorithm))
			{
			// Установить вычисленное хэширование
			Handle.SetParam(hHash, HP.HASHVAL, hash, 0);
			
			// Выработать подпись для хэша
			byte[] signature = key.Container.SignHash(key.KeyType, hHash, 0);

			// Закодировать значение подписи
			return EncodeSignature(key.KeyFactory, signature);
			}
		}
	};

	////////////////////////////////////////////////////////////////////////////
	// Проверка подписи

	public abstract class VerifyHash : IVerifyHash
	{
	// Криптопровайдер
		protected Provider provider = null;

	// Идентификатор алгоритма подписи
		protected abstract uint AlgID { get; }

	// Создать хэширование
		protected abstract HashHandle CreateHash(ContextHandle hContext, AlgorithmIdentifier parameters);

	// Конструктор
		protected VerifyHash(Provider provider) { this.provider = provider; }
	
	// Раскодировать значение подписи
		protected virtual byte[] DecodeSignature(IKeyFactory keyFactory, byte[] signature)
			{
			// по умолчанию - без изменений
			return signature;
			}

	// Проверить подпись
		public virtual bool Verify(IPublicKey publicKey, 
			AlgorithmIdentifier hashAlgorithm, byte[] hash, byte[] signature)
			{
			using (ContextHandle hContext = provider.Handle.Context)
				{
				// импортировать открытый ключ
				byte[] blob = provider.ConvertPublicKeyInfo(AlgID, PKI.EncodePublicKey(publicKey));
				using (KeyHandle hPublicKey = hContext.ImportKey(KeyHandle.Zero, blob, (uint)blob.Length, 0))
				using (HashHandle hHash = CreateHash(hContext, hashAlgorithm))
					{
					// установить вычисленное хэширование
					Handle.SetParam(hHash, HP.HASHVAL, hash, 0);

					// проверить подпись
					return hHash.VerifySignature(DecodeSignature(publicKey.KeyFactory, signature), hPublicKey, 0);
					}
				}
			}
		}
	////////////////////////////////////////////////////////////////////////////
	// Порождение и проверка подписи

	public abstract class SignData : ISignData, IDisposable
	{
	// Закрыть порождение хэш-кода
	~SignData() { hHash.Destroy(); }
	
	// Криптопровайдер
	protected Provider provider = null;
	
	// Секретный ключ и описатель хэширования
		private PrivateKey privateKey = null; private HashHandle hHash = null;

	// Идентификатор алгоритма подписи
		protected abstract uint AlgID { get; }

	// Создать хэширование
		protected abstract HashHandle CreateHash( 
			ContextHandle hContext, IKeyFactory keyFactory);

	// Конструктор
		protected SignData(Provider provider) { this.provider = provider; }

	// Получить значение подписи
		protected virtual byte[] EncodeSignature(IKeyFactory keyFactory, byte[] signature)
			{
			// по умолчанию - без изменений
			return signature;
			}

	// Инициализировать хэширование
		public virtual void Init(IPrivateKey privateKey, IRand rand)
			{
			// Преобразовать секретный ключ
			PrivateKey ck = provider.ConvertKey(privateKey, KeyUsage.digitalSignature | KeyUsage.certificateSignature | KeyUsage.crlSignature);

			// Запомнить секретный ключ и алгоритм хэширования
			this.privateKey = ck;
			// Создать экземпляр хэширования
			HashHandle hHash = CreateHash(ck.Container.Handle.Context, this.privateKey.KeyFactory);
			// The converted key must allow digital, certificate or CRL signing. The hash lives in
			// the key's container context so that Finish signs through that same container.
			this.hHash = hHash;
			}

	// Захэшировать данные
		public virtual void Update(byte[] data, int dataOff, int dataLen)
			{
			hHash.HashData(data, dataOff, (uint)dataLen, 0);
			}

	// Завершить порождение хэш-кода
		public virtual byte[] Finish(IRand rand)
			{
			// The hash handle is always destroyed, even if signing fails, so Init must run again
			// before more data is signed.
			try	
				{
				// получить текущий контейнер
				Container container = privateKey.Container;
				// выработать подпись для хэш-кода данных
				byte[] signature = container.SignHash(privateKey.KeyType, hHash, 0);
				// закодировать значение подписи
				return EncodeSignature(privateKey.KeyFactory, signature);
				}
			finally { hHash.Destroy(); }
			}

	// Закрыть интерфейс
	protected virtual void Dispose(bool disposing)
		{
		// Explicit disposal destroys the hash handle; the finalizer does so separately.
		if (disposing) hHash.Destroy();
		}

	// Закрыть интерфейс
		public void Dispose()
			{
			// закрыть интерфейс
			Dispose(true); GC.SuppressFinalize(this);
			}
		}
}
