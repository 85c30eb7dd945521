/*
 * Provides abstract bases for public-key encryption and private-key decryption over the platform's
 * CNG interfaces. The B-prefixed pair owns a bcrypt algorithm provider handle and leaves key
 * import to subclasses. The N-prefixed encryption imports keys through a shared NProvider. In each
 * Encrypt and in BAsymmetricDecryption.Decrypt, a temporary key handle is created and then freed
 * in a finally block after the native call. NAsymmetricDecryption imports nothing: it uses the
 * handle already held by an NPrivateKey and sends the call through NProvider.Decrypt, which picks
 * the key handle or its container.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Aladdin.CAPI.CNG
{
    //////////////////////////////////////////////////////////////////////////
    // Асимметричное шифрование
    //////////////////////////////////////////////////////////////////////////
	public abstract class BAsymmetricEncryption : IAsymmetricEncryption, IDisposable
	{
        // преобразовать ключ
        protected abstract BKeyHandle ImportPublicKey(IPublicKey publicKey);
        // конструктор
		public BAsymmetricEncryption(BProviderHandle hProvider)
		{
            // Dispose(true) closes this provider handle, so the instance takes over its lifetime
            // from the caller.
            this.hProvider = hProvider;
		}
        /////////////////////////////////////////////////////////////////////////
        // Интерфейс IAsymmetricEncryption
        /////////////////////////////////////////////////////////////////////////
        public virtual byte[] Encrypt(IPublicKey publicKey, IRand rand, byte[] data)
        {
            byte[] encrypted = null; // дескриптор ключа
            // A new key handle is imported on every call. The finally below destroys it even when
            // encryption throws, so no handle outlives the call.
            BKeyHandle hPublicKey = ImportPublicKey(publicKey);
            // зашифровать данные
            try { encrypted = Encrypt(hPublicKey, data); }
            // освободить дескриптор ключа
            finally { hPublicKey.Destroy(); } return encrypted;
        }
        // зашифровать данные
        protected virtual byte[] Encrypt(BKeyHandle hPublicKey, byte[] data)
        {
            // IntPtr.Zero passes no padding description and 0 passes no flags. Subclasses override
            // this overload to supply padding information.
            return hPublicKey.Encrypt(IntPtr.Zero, data, 0);
        }
        /////////////////////////////////////////////////////////////////////
        // Освобождение ресурсов
        /////////////////////////////////////////////////////////////////////
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the disposing path closes the provider. Dispose(false) releases nothing.
            if (disposing) hProvider.Destroy();
        }
        public void Dispose() 
        { 
            Dispose(true); 
            GC.SuppressFinalize(this);
        }
        ////////////////////////////////////////////////////////////////////////
        // Переменные класса
        ////////////////////////////////////////////////////////////////////////
        protected BProviderHandle hProvider; 
	}
	/// <summary>
	/// Mirrors BAsymmetricEncryption for the private side, with the same ownership of the provider
	/// handle.
	/// </summary>
	public abstract class BAsymmetricDecryption : IAsymmetricDecryption, IDisposable
	{
        // преобразовать ключ
        protected abstract BKeyHandle ImportPrivateKey(IPrivateKey privateKey);
        // конструктор
		public BAsymmetricDecryption(BProviderHandle hProvider)
		{
            this.hProvider = hProvider;
		}
        /////////////////////////////////////////////////////////////////////////
        // Интерфейс IAsymmetricDecryption
        /////////////////////////////////////////////////////////////////////////
        public virtual byte[] Decrypt(IPrivateKey privateKey, byte[] data)
        {
            byte[] decrypted = null; // дескриптор ключа
            // The imported private key handle lives only for this call and is destroyed in the
            // finally block.
            BKeyHandle hPrivateKey = ImportPrivateKey(privateKey);
            // расшифровать данные
            try { decrypted = Decrypt(hPrivateKey, data); }
            // освободить дескриптор ключа
            finally { hPrivateKey.Destroy(); } return decrypted;
        }
        // расшифровать данные
        protected virtual byte[] Decrypt(BKeyHandle hPrivateKey, byte[] data)
        {
            return hPrivateKey.Decrypt(IntPtr.Zero, data, 0);
        }
        /////////////////////////////////////////////////////////////////////
        // Освобождение ресурсов
        /////////////////////////////////////////////////////////////////////
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) hProvider.Destroy();
        }
        public void Dispose() 
        { 
            Dispose(true); 
            GC.SuppressFinalize(this);
        }
        ////////////////////////////////////////////////////////////////////////
        // Переменные класса
        ////////////////////////////////////////////////////////////////////////
        protected BProviderHandle hProvider; 
	}
	/// <summary>
	/// Has no Dispose, so the shared NProvider stays owned by whoever created it.
	/// </summary>
	public abstract class NAsymmetricEncryption : IAsymmetricEncryption
	{
        // конструктор
		public NAsymmetricEncryption(NProvider provider)
		{
            this.provider = provider;
		}
        public virtual byte[] Encrypt(IPublicKey publicKey, IRand rand, byte[] data)
        {
            byte[] encrypted = null; // дескриптор ключа
            // Import goes through the shared provider, and the resulting handle is freed in the
            // finally block after use.
            NKeyHandle hPublicKey = provider.ImportPublicKey(publicKey);
            // зашифровать данные
            try { encrypted = Encrypt(hPublicKey, data); }
            // освободить дескриптор ключа
            finally { hPublicKey.Destroy(); } return encrypted;
        }
        // зашифровать данные
        protected virtual byte[] Encrypt(NKeyHandle hPublicKey, byte[] data)
        {
            return hPublicKey.Encrypt(IntPtr.Zero, data, 0);
        }
        ////////////////////////////////////////////////////////////////
        // Переменные класса
        ////////////////////////////////////////////////////////////////
        protected NProvider provider; 
	}
	/// <summary>
	/// Keeps no state. Decrypt requires an NPrivateKey, and any other IPrivateKey type fails the
	/// cast with InvalidCastException.
	/// </summary>
	public abstract class NAsymmetricDecryption : IAsymmetricDecryption
	{
        // конструктор
		public NAsymmetricDecryption()
		{
		}
        public virtual byte[] Decrypt(IPrivateKey privateKey, byte[] data)
        {
            // указать описание ключа
            Container pContainer = ((NPrivateKey)privateKey).Container;
            // This handle belongs to the private key, so this method never destroys it.
            NKeyHandle hPrivateKey = ((NPrivateKey)privateKey).Handle;
            // выполнить расшифрование
            return Decrypt(pContainer, hPrivateKey, data);
        }
        // расшифровать данные
        protected virtual byte[] Decrypt(Container container, NKeyHandle hPrivateKey, byte[] data)
        {
            // With a null container the key handle decrypts directly. Otherwise Container.Decrypt
            // adds the container's mode flags before invoking.
            return NProvider.Decrypt(container, hPrivateKey, IntPtr.Zero, data, 0);
        }
	}
}
