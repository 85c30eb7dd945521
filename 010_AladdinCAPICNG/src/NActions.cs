/*
 * Wraps single operations on CNG key handles and key containers as objects whose Invoke method
 * performs the call later, so the operation can be passed around before it runs. The delete,
 * decrypt, sign-hash and set-certificate actions store their arguments in the constructor and
 * forward them to the NKeyHandle or Handle.SetParam when Invoke runs; none of them uses the
 * container argument. CreateKeyAction and ImportKeyPairAction instead take a password at Invoke
 * time. They wrap the caller's HandleAction in a ParamAction so the smart card PIN is set on the
 * new handle first, then delegate to the container's ProviderStore.
 */
using System;
using System.Security;

using Aladdin.ASN1;
using Aladdin.CAPI;

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
	////////////////////////////////////////////////////////////////////////
	class DeleteKeyAction
	{
		/// <summary>
		/// Holds the key handle and delete flags until Invoke runs; Invoke always returns null
		/// because deletion produces no value.
		/// </summary>
		public DeleteKeyAction(NKeyHandle hKey, uint keyType, 
			uint flags)
		{
			this.hKey    = hKey;
			this.keyType = keyType;
			this.flags   = flags;
		}

		////////////////////////////////////////////////////////////////////
		public object Invoke(Aladdin.CAPI.Container container)
		{
			// удалить ключ
			hKey.Delete(flags); return null;
		}

		////////////////////////////////////////////////////////////////////
		NKeyHandle hKey; 
		uint       keyType;
		uint	   flags;
	}

	////////////////////////////////////////////////////////////////////////
	class DecryptAction
	{
		public DecryptAction(NKeyHandle hKey, IntPtr padding, byte[] data, uint flags)
		{
			this.hKey = hKey; 
			this.data = data;
			this.padding = padding;
			this.flags = flags;
		}

		////////////////////////////////////////////////////////////////////
		public object Invoke(Aladdin.CAPI.Container container)
		{
			// Returns whatever NKeyHandle.Decrypt produces; padding is kept as a raw pointer, so
			// the memory it refers to has to stay valid until this action is invoked.
			return hKey.Decrypt(padding, data, flags);
		}

		////////////////////////////////////////////////////////////////////
		NKeyHandle hKey; 
		byte[]     data;
		IntPtr    padding;
		uint       flags;
	}

	////////////////////////////////////////////////////////////////////////
	class SignHashAction
	{
		public SignHashAction(NKeyHandle hKey, IntPtr padding, byte[] hash, uint flags)
		{
			this.hKey     = hKey;
			this.padding  = padding;
			this.hash     = hash;
			this.flags    = flags;
		}

		////////////////////////////////////////////////////////////////////
		public object Invoke(Aladdin.CAPI.Container container)
		{
			// The hash array is signed as given, with no hashing here, so the caller supplies an
			// already computed digest; the padding pointer has the same lifetime rule as in
			// DecryptAction.
			return hKey.SignHash(padding, hash, flags);
		}

		////////////////////////////////////////////////////////////////////
		NKeyHandle	hKey;
		byte[]		hash;
		IntPtr		padding;
		uint		flags;
	}

	////////////////////////////////////////////////////////////////////////
	class SetCertificateAction 
	{
		public SetCertificateAction(NKeyHandle hKey, byte[] certificate)
		{
			this.hKey        = hKey; 
			this.certificate = certificate;
		}

		////////////////////////////////////////////////////////////////////
		public object Invoke(Aladdin.CAPI.Container container)
		{
            // Stores the certificate bytes on the key under the SmartCardKeyCertificate property
            // with no flags; null is returned since the call yields no result.
            Handle.SetParam(hKey, "SmartCardKeyCertificate" /* pszParam */, 
				    certificate, 0 /* dwFlags */);
			return null;
		}

		////////////////////////////////////////////////////////////////////
		NKeyHandle hKey; 
		byte[]     certificate;
	}

	////////////////////////////////////////////////////////////////////////
	class ParamAction
	{
		/// <summary>
		/// Pairs setting the SmartCardPin property with an optional follow-up action; Invoke has
		/// the HandleAction shape, which lets CreateKeyAction and ImportKeyPairAction pass it
		/// wherever a HandleAction is expected.
		/// </summary>
		public ParamAction(HandleAction action, string password)
		{
			this.action   = action;
			this.password = password;
		}

		////////////////////////////////////////////////////////////////////
		public void Invoke(IHandle handle)
		{
			// задать пароль
            Handle.SetParam(handle, "SmartCardPin" /* pszParam */, 
				password, 0 /* dwFlags */);

			// вызвать функцию
			if (action != null)
			{
				// The PIN is set before the wrapped action runs, so that action sees a handle that
				// already carries the password; a null action means only the PIN is set.
				action(handle);
			}
		}

		////////////////////////////////////////////////////////////////////
		HandleAction action;
		string       password;
	}

	////////////////////////////////////////////////////////////////////////
	class CreateKeyAction
	{
		/// <summary>
		/// Captures everything needed to create a key in the container except the password, which
		/// arrives only when Invoke runs; Invoke casts the container's store to ProviderStore, so
		/// it works only for containers backed by that store type.
		/// </summary>
		public CreateKeyAction(Container container, 
            string alg, uint keyType, int exportable,
            HandleAction action, uint flags)
		{
            this.container  = container;
            this.alg        = alg;
            this.keyType    = keyType;
            this.exportable = exportable; 
            this.action     = action;
            // ORs 0x40 into the caller's flags, so flags 0 becomes 0x40 and flags 0x40 stays 0x40;
            // the bit is therefore set on every CreateKey call made from this action.
            this.flags      = flags | 0x40;
		}

		////////////////////////////////////////////////////////////////////
		public object Invoke(string password)
		{
			// установить PIN перед созданием ключа
			HandleAction paramAction = new ParamAction(action, password).Invoke;
			// создать ключ
			return ((ProviderStore)container.Info.Store).CreateKey(
				container.Info, alg, keyType, exportable, paramAction, flags);
		}

		////////////////////////////////////////////////////////////////////
		Container      container;
        string         alg;
        uint           keyType;
        int            exportable;
		HandleAction   action;
		uint           flags;
	}

	////////////////////////////////////////////////////////////////////////
	class ImportKeyPairAction
	{
		/// <summary>
		/// Like CreateKeyAction, but it imports a key blob given by type name, pointer and byte
		/// count; ptrBlob stays a raw pointer until Invoke, so the blob memory must outlive the
		/// call.
		/// </summary>
		public ImportKeyPairAction(Container container, NKeyHandle hKey,
			string typeBlob, IntPtr ptrBlob, uint cbBlob, 
		    int exportable, HandleAction action, uint flags)
		{
            this.container   = container;
            this.hKey        = hKey;
            this.exportable  = exportable;
			this.typeBlob    = typeBlob;
			this.ptrBlob     = ptrBlob;
			this.cbBlob      = cbBlob;
            this.action      = action;
            // The same forced 0x40 bit as in CreateKeyAction, so it reaches ImportKeyPair whatever
            // the caller passed.
            this.flags       = flags | 0x40;
		}

		////////////////////////////////////////////////////////////////////
		public object Invoke(string password)
		{
			// установить PIN перед импортом ключа
			HandleAction paramAction = new ParamAction(action, password).Invoke;
			// импортировать ключ
			return ((ProviderStore)container.Info.Store).ImportKeyPair(container.Info, 
				hKey, typeBlob, ptrBlob, cbBlob, exportable, paramAction, flags);
		}

		////////////////////////////////////////////////////////////////////
		Container container;
        NKeyHandle hKey;
        int        exportable;
        string     typeBlob;
        IntPtr     ptrBlob;
        uint       cbBlob;
		HandleAction action;
		uint         flags;
	}
}
