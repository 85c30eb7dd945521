/*
 * Wraps key operations as small objects that capture their arguments at construction and run them
 * later in Invoke against a container. Key generation and import open the container handle's
 * context in a using block, so it is disposed once the call returns. Decryption uses only the
 * stored key handle. Signing goes through the container handle with the stored key type. The
 * export action only stores its key type and has no Invoke.
 */
using System;


namespace Aladdin.CAPI.CSP
{
	///////////////////////////////////////////////////////////////////////////
	
	// генерация ключей на устройстве
	internal class GenerateKeyAction
		{
		private uint keyType; private uint flags;

		public GenerateKeyAction(uint keyType, uint flags)
			{
			this.keyType = keyType; this.flags = flags;
			}
		/// <summary>
		/// The argument is cast to this namespace's Container; any other Aladdin.CAPI.Container
		/// subtype makes the cast throw InvalidCastException.
		/// </summary>
		public object Invoke(Aladdin.CAPI.Container container)
			{
			using (ContextHandle ca = ((Container)container).Handle.Context)
				{
				// получить описатель ключа на устройстве
				return ca.GenerateKey(keyType, flags);
				}
			}
		}

	///////////////////////////////////////////////////////////////////////////
	// экспорт открытого ключа

	internal class ExportPublicKeyAction
		{
		private uint keyType;

		public ExportPublicKeyAction(uint keyType)
			{ this.keyType = keyType; }
		}

	///////////////////////////////////////////////////////////////////////////
	
	// импорт ключей
	internal class ImportKeyAction
		{
		private KeyHandle hImportKey; 
		private uint flags;
		/// <summary>
		/// Only the pointer is kept, so the cbBlob bytes at ptrBlob must stay valid until Invoke
		/// runs.
		/// </summary>
		private IntPtr ptrBlob; private uint cbBlob;

		public ImportKeyAction
			(KeyHandle hImportKey, IntPtr ptrBlob, uint cbBlob, uint flags)
			{
			this.hImportKey = hImportKey;
			this.flags = flags;
			this.ptrBlob = ptrBlob;
			this.cbBlob = cbBlob;
			}

		public object Invoke(Aladdin.CAPI.Container container)
			{
			using (ContextHandle ca = ((Container)container).Handle.Context)
				{
				return ca.ImportKey(hImportKey, ptrBlob, cbBlob, flags);
				}
			}
		}

	///////////////////////////////////////////////////////////////////////////
	// расшифрование буффера

	internal class DecryptAction
		{
		private KeyHandle hKey; private byte[] data; private uint flags;

		public DecryptAction(KeyHandle hKey, byte[] data, uint flags)
			{ this.hKey = hKey; this.data = data; this.flags = flags; }
		/// <summary>
		/// The container argument is ignored; the stored key handle alone performs the decryption.
		/// </summary>
		public object Invoke(Aladdin.CAPI.Container container)
			{
			return hKey.Decrypt(data, flags);
			}
		}

	///////////////////////////////////////////////////////////////////////////
	
	// подписать хэш-код
	internal class SignHashAction
		{
		private uint keyType; private HashHandle hHash; private uint flags;

		public SignHashAction(uint keyType, HashHandle hHash, uint flags)
			{
			this.keyType = keyType; this.hHash = hHash; this.flags = flags;
			}
		/// <summary>
		/// Signs the hash value held in hHash with the container's key of type keyType.
		/// </summary>
		public object Invoke(Aladdin.CAPI.Container container)
			{
			return ((Container)container).Handle.SignHash(keyType, hHash, flags);
			}
		}

	///////////////////////////////////////////////////////////////////////////
	}
