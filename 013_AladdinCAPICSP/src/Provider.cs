using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.CAPI;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Криптографический провайдер

	public abstract partial class Provider : IProvider
		{
		// Закрыть криптопровайдер
		~Provider() { handle.Destroy(); }

		// Хэндл провайдера и фабрика криптосистемы
		private ProviderHandle handle = null; private IFactory factory = null;
		
		// Датчик случайных чисел по умолчанию
		private IRand rand = null;
		
		// Хэндл провайдера и фабрика
		public ProviderHandle Handle { get { return handle; } }
		public virtual IFactory Factory { get { return factory; } }

		// Информация о провайдере
		public virtual string Name { get { return handle.Name; } }
		/// <summary>
		/// Reads the version parameter as a number directly.
		/// </summary>
		public uint Version { get { return Aladdin.CAPI.CSP.Handle.GetParamL(handle, PP.VERSION, 0); } }

		public virtual uint GetVersion()
			{
			// Decodes the first four raw bytes of the same parameter in machine byte order; the
			// returned blob must hold at least four bytes.
			return BitConverter.ToUInt32(Aladdin.CAPI.CSP.Handle.GetParam(handle, PP.VERSION, 0), 0);
			}

		// Список ключей
		public abstract string[] Keys { get; }

		// Получить список контейнеров
		public abstract Aladdin.CAPI.ProviderStore[] GetStores(IScope scope);

		// Открыть контейнер с указанным именем
		public abstract Aladdin.CAPI.ProviderStore GetStore(string name);
		
		// Создать генератор ключей
		public abstract IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory);
		
		// Создать алгоритм
		public abstract IAlgorithm CreateAlgorithm(
			AlgorithmIdentifier parameters, Type type, params object[] context);

		// Импортировать пару ключей
		public abstract KeyHandle ImportKeyPair(Container container, uint keyType, 
			uint keyFlags, SubjectPublicKeyInfo pubInfo, PrivateKeyInfo privInfo);
		
		// Получит датчик случайных чисел
		public virtual IRand GetRand(RandType type)
			{
			// Enhanced requests get a new HardwareRand bound to this provider handle on every
			// call, which the caller must dispose; any other type shares the one default sensor.
			return (type == RandType.Enhanced) ? new HardwareRand(handle) : rand;
			}

		// Конвертация закрытых ключей в указанный тип
		public virtual PrivateKey ConvertKey(IPrivateKey key, KeyUsage type)
			{
			// Для закрытых ключей провайдера вернуть ключ как есть
			PrivateKey privateKey = key as PrivateKey; if (privateKey != null || key == null) return privateKey; 
			// Keys for decryption or key agreement use the key-exchange slot; any other usage,
			// including none, uses the signature slot. Example: DigitalSignature alone gives
			// AT.SIGNATURE.
			int keyType = ((type & (KeyUsage.keyEncipherment | KeyUsage.keyAgreement)) == 0) ?
				AT.SIGNATURE : AT.KEYEXCHANGE;
			// Выполнить импорт закрытого ключа
			KeyHandle hPrivateKey = ImportPrivateKey(key, (uint)keyType);
			// Создать псевдо-контейнер для вычислений
			const uint keyFlags = 64; ContainerInfo info = new ContainerInfo(
				new ProviderStore(this, (KeyFlags)0, null), "", Scope.Any, "");
			// The pseudo-container has an empty name and an empty password because the imported
			// key belongs to no named container.
			Authentication authentication = new PasswordAuthentication("");
			// Создать экзмепляр провайдера
			ContainerHandle hContainer = new ContainerHandle(handle.Context);
			Container container = new Container(info, hContainer, keyFlags, authentication);
			// Создать экземпляр ключа
			return new PrivateKey(container,
				key.KeyFactory, hPrivateKey, (uint)keyType);
			}

		// Преобразование закрытых ключей к указанному типу
		public virtual IPrivateKey GetPrivateKey(IKeyFactory keyFactory, 
			Container container, KeyHandle hKeyPair, uint keyType)
			{
			// Создать ключ, прикрепленный к контейнеру или провайдеру
			if (container != null) 
				return new PrivateKey(container, keyFactory, hKeyPair, keyType);

			// Создать ключ, прикрепленный к провайдеру
			return new PrivateKey(this, keyFactory, hKeyPair, keyType);
			}

		// Экспорт открытого ключа
		public IPublicKey ExportPublicKey(IKeyFactory keyFactory, KeyHandle hPublicKey)
			{
			// Получить информацию об открытом ключе и преобразовать к заданному типу
			SubjectPublicKeyInfo publicKeyInfo = GetPublicKeyInfo(keyFactory.Oid, hPublicKey);
			// Создать открытый ключ
			return PKI.DecodePublicKey(factory, publicKeyInfo);
			}

		// Импорт закрытых ключей
		public virtual KeyHandle ImportPrivateKey(IPrivateKey publicKey, uint type)
            {
            // The base provider cannot import keys, so ConvertKey throws here for any key that is
            // not already a provider key unless a subclass overrides this.
            throw new NotImplementedException("Private key import is not supported");
            }
		
		// Создать ключ на устройстве или в контексте
		public virtual KeyHandle GenerateKey(Container container, uint algID, uint flags)
			{
			// Создать ключ на устройстве или в контексте
			if (container == null)
				{
				// Without a container the key is created in the provider's own context and is tied
				// to no container.
				ContextHandle hContext = handle.Context;
				return hContext.GenerateKey(algID, flags);
				}
			// Создать ключ на устройстве
			return container.GenerateKey(algID, flags);
			}
		#region Реализация интерфейса IDisposable
		// Закрыть провайдер
		protected virtual void Dispose(bool disposing)
			{
			// Only explicit disposal destroys the handle here; the finalizer destroys it
			// separately.
			if (disposing) handle.Destroy();
			}
		
		// Закрыть провайдер
		public void Dispose()
			{
			Dispose(true); GC.SuppressFinalize(this);
			}
		#endregion
		}
}
