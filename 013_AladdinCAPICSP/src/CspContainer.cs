using System;
using System.Collections.Generic;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Контейнер криптопровайдера

	public class Container : PasswordContainer
	{
	// Функция открытия описателя контейнера
	public delegate ContainerHandle CreateHandleCallback();

	// Описатель контейнера и режим открытия
	private ContainerHandle handle; private uint mode;

	// Конструктор
	public Container(ContainerInfo info, ContainerHandle handle, uint mode, Authentication authentication)
		: base(info, authentication) { this.handle = handle; this.mode = mode; }

	// Описатель контейнера и режим открытия
	public ContainerHandle Handle { get { return handle; } }
	public uint            Mode   { get { return mode;   } }

	// Провайдер контейнера
	protected Provider Provider { get { return (Provider)Info.Store.Provider; } }

	// Идентификатор ключа по типу ключа
	public static byte[] GetKeyID(uint keyType) { return new byte[] { (byte)keyType }; }

	// Установить пароль (PP_KEYEXCHANGE_PIN и PP_SIGNATURE_PIN)
	protected override void SetPassword(string password)
		{
		// указать пароль для обоих типов ключей
		if (password != null) 
			{
			Aladdin.CAPI.CSP.Handle.SetParam(handle, PP.KEYEXCHANGE_PIN, password, 0);
			Aladdin.CAPI.CSP.Handle.SetParam(handle, PP.SIGNATURE_PIN,   password, 0);
			}
		base.SetPassword(password);
		}
	// Переоткрыть описатель контейнера
	public void ReopenContainerHandleWithSilent(CreateHandleCallback callback)
		{
		// открыть новый описатель
		ContainerHandle hContainer = callback(); 

		// заменить описатель
		handle.Destroy(); handle = hContainer; 
		}
	// Сгенерировать ключ в контейнере
	public virtual KeyHandle GenerateKey(uint keyType, uint flags)
		{
		ContainerFunction function = new GenerateKeyAction(keyType, flags).Invoke;

		// выполнить под аутентификацией
		return (KeyHandle)Invoke(function, false);
		}
	// Импортировать ключ в контейнер
	public virtual KeyHandle ImportKey(KeyHandle hImportKey, IntPtr ptrBlob, uint cbBlob, uint flags)
		{
		ContainerFunction function = new ImportKeyAction(hImportKey, ptrBlob, cbBlob, flags).Invoke;

		// выполнить под аутентификацией
		return (KeyHandle)Invoke(function, false);
		}
	// Импортировать ключ в контейнер
	public virtual KeyHandle ImportKey(KeyHandle hImportKey, byte[] blob, uint cbBlob, uint flags)
		{
		System.Runtime.InteropServices.GCHandle pin = System.Runtime.InteropServices.GCHandle.Alloc(
			blob, System.Runtime.InteropServices.GCHandleType.Pinned
		);
		try { return ImportKey(hImportKey, pin.AddrOfPinnedObject(), cbBlob, flags); } finally { pin.Free(); }
		}
	// Подписать хэш-значение
	public virtual byte[] SignHash(uint keyType, HashHandle hHash, uint flags)
		{
		ContainerFunction function = new SignHashAction(keyType, hHash, flags).Invoke;

		// выполнить под аутентификацией
		return (byte[])Invoke(function, true);
		}
	// Получить ключ контейнера (null при отсутствии)
	private KeyHandle GetUserKey(byte[] keyID)
		{
		try { return handle.GetUserKey(keyID[0]); } catch (System.Security.Cryptography.CryptographicException) { return null; }
		}
	// Идентификаторы ключей
	public override byte[][] GetKeyIDs(KeyUsage keyUsage)
		{
		List<byte[]> ids = new List<byte[]>();

		// ключ обмена используется для любых операций
		foreach (uint keyType in new uint[] { (uint)AT.KEYEXCHANGE, (uint)AT.SIGNATURE })
			{
			// ключ подписи не используется для шифрования и согласования
			if (keyType == AT.SIGNATURE && (keyUsage & KeyUsage.keyExchange) != 0) continue; 

			// проверить наличие ключа
			KeyHandle hKey = GetUserKey(GetKeyID(keyType)); 
			
			// добавить идентификатор
			if (hKey != null) { hKey.Destroy(); ids.Add(GetKeyID(keyType)); }
			}
		return ids.ToArray(); 
		}
	// Открытый ключ
	public override IPublicKey GetPublicKey(byte[] keyID)
		{
		// при наличии сертификата ключ извлекается из него
		Certificate certificate = GetCertificate(keyID); if (certificate != null) return certificate.PublicKey; 

		// получить описатель ключа
		KeyHandle hKey = GetUserKey(keyID); if (hKey == null) return null; 
		try { 
			// экспортировать открытый ключ
			IKeyFactory keyFactory = Provider.Factory.GetKeyFactory(
				new Aladdin.ASN1.ISO.AlgorithmIdentifier(Provider.Keys[0], Aladdin.ASN1.Null.Instance)
			);
			return Provider.ExportPublicKey(keyFactory, hKey);
			}
		finally { hKey.Destroy(); }
		}
	// Закрытый ключ
	public override IPrivateKey GetPrivateKey(byte[] keyID)
		{
		// получить открытый ключ
		IPublicKey publicKey = GetPublicKey(keyID); if (publicKey == null) return null; 

		// получить описатель ключа
		KeyHandle hKey = GetUserKey(keyID); if (hKey == null) return null; 

		// вернуть закрытый ключ
		return Provider.GetPrivateKey(publicKey.KeyFactory, this, hKey, keyID[0]);
		}
	// Сертификат ключа
	public override Certificate GetCertificate(byte[] keyID)
		{
		// получить описатель ключа
		KeyHandle hKey = GetUserKey(keyID); if (hKey == null) return null; 
		try { 
			// получить сертификат
			byte[] encoded; try { encoded = Aladdin.CAPI.CSP.Handle.GetParam(hKey, KP.CERTIFICATE, 0); }

			// сертификат отсутствует
			catch (System.Security.Cryptography.CryptographicException) { return null; } 

			// раскодировать сертификат
			return new Certificate(encoded, Provider.Factory);
			}
		finally { hKey.Destroy(); }
		}
	// Записать сертификат
	public override void SetCertificate(byte[] keyID, Certificate certificate)
		{
		// получить описатель ключа
		KeyHandle hKey = handle.GetUserKey(keyID[0]); 
		try { 
			// записать сертификат под аутентификацией
			Invoke(new SetCertificateAction(hKey, certificate.Encoded).Invoke, false); 
			}
		finally { hKey.Destroy(); }
		}
	// Записать ключевую пару
	public override byte[] SetKeyPair(IRand rand, KeyUsage keyUsage, 
		KeyFlags keyFlags, IPublicKey publicKey, IPrivateKey privateKey)
		{
		// проверить свойства ключа
		base.SetKeyPair(rand, keyUsage, keyFlags, publicKey, privateKey); 

		// ключи для расшифрования и согласования хранятся в слоте обмена
		uint keyType = ((keyUsage & KeyUsage.keyExchange) != 0) ? 
			(uint)AT.KEYEXCHANGE : (uint)AT.SIGNATURE;

		// признак экспортируемости (CRYPT_EXPORTABLE)
		uint flags = ((keyFlags & KeyFlags.Exportable) != 0) ? 1u : 0u;

		// импортировать ключевую пару
		Authenticate(); KeyHandle hKeyPair = Provider.ImportKeyPair(this, keyType, flags, 
			PKI.EncodePublicKey(publicKey), PKI.EncodePrivateKey(privateKey, null)
		); 
		hKeyPair.Destroy(); return GetKeyID(keyType); 
		}
	// Удалить ключевую пару (CryptoAPI удаляет только контейнер целиком)
	public override void DeleteKeyPair(byte[] keyID) { throw new NotSupportedException(); }

	// Закрыть контейнер
	protected virtual void Dispose(bool disposing) { handle.Destroy(); }

	// Закрыть контейнер
	public override void Dispose() { Dispose(true); }
	}
}
