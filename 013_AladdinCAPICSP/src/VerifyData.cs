using System;

using Aladdin.ASN1.ISO;
using Aladdin.CAPI;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Проверка подписи от данных

	public abstract class VerifyData : IVerifyData, IDisposable
		{
		// Закрыть проверку подписи
		~VerifyData() { hHash.Destroy(); }
	
		// Криптопровайдер
		protected Provider provider = null;
		
		// Открытый ключ, хэширование и подпись
		private IPublicKey publicKey = null; private HashHandle hHash = null;
		/// <summary>
		/// The signature is kept exactly as passed in; DecodeSignature lets subclasses convert it
		/// from the encoded form.
		/// </summary>
		private byte[] signature = null;

		// Идентификатор алгоритма подписи
		protected abstract uint AlgID { get; }

		// Создать хэширование
		protected abstract HashHandle CreateHash(ContextHandle hContext, IKeyFactory keyFactory);

		// Конструктор
		protected VerifyData(Provider provider) { this.provider = provider; }

		// Раскодировать значение подписи
		protected virtual byte[] DecodeSignature(IKeyFactory keyFactory, byte[] signature)
			{
			// по умолчанию - без изменений
			return signature;
			}

		// Инициализировать хэширование
		public virtual void Init(IPublicKey publicKey, byte[] signature)
			{
			// Сохранить открытый ключ и подпись
			this.publicKey = publicKey; this.signature = signature;

                // The hash is created in the provider's own context rather than a container's,
                // since only the public key is involved.
                using ( ContextHandle hContext = provider.Handle.Context )
                    // Создать экземпляр хэширования
                    this.hHash = CreateHash(hContext, publicKey.KeyFactory);
			}

		// Захэшировать данные
		public virtual void Update(byte[] data, int dataOff, int dataLen)
			{
			hHash.HashData(data, dataOff, (uint)dataLen, 0);
			}

		// Проверить подпись
		public virtual bool Finish()
			{
			try	
				{
				using (ContextHandle hContext = provider.Handle.Context)
					{
					// импортировать открытый ключ
					byte[] blob = provider.ConvertPublicKeyInfo(AlgID, PKI.EncodePublicKey(publicKey));
					using (KeyHandle hPublicKey = hContext.ImportKey(KeyHandle.Zero, blob, (uint)blob.Length, 0))
						{
						// проверить подпись
						return hHash.VerifySignature(DecodeSignature(publicKey.KeyFactory, signature), hPublicKey, 0);
						}
					}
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
