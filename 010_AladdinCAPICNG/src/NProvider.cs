/*
 * Defines an abstract base for a CNG key storage provider, holding its native handle, algorithm
 * factory and name. Subclasses supply stores, random generators, algorithms and key import.
 * ExportPublicKey turns a key handle into a decoded public key. GetPrivateKey wraps a handle in an
 * NPrivateKey tied either to a container or to this provider. The static Decrypt and SignHash
 * choose between calling the key handle directly and going through its container. Dispose frees
 * the provider handle.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKIX;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using Aladdin.CAPI.SCard.PCSC;

namespace Aladdin.CAPI.CNG
{
	public abstract partial class NProvider : IProvider
	{
        ///////////////////////////////////////////////////////////////////////
        // Интерфейс IProvider
        ///////////////////////////////////////////////////////////////////////
        public abstract Aladdin.CAPI.ProviderStore[] GetStores(IScope scope);
        /// <summary>
        /// Subclasses resolve a store by name.
        /// </summary>
        public abstract Aladdin.CAPI.ProviderStore GetStore(string name);
        public abstract string[] Keys { get; }
        ///////////////////////////////////////////////////////////////////////
        // Конструктор
        ///////////////////////////////////////////////////////////////////////
        public virtual uint GetVersion() { throw new NotSupportedException(); }
        /// <summary>
        /// The returned struct is a copy, so destroying it does not clear this provider's own
        /// field.
        /// </summary>
        public NProviderHandle Handle
        {
            get { return hProvider; }
        }
		///////////////////////////////////////////////////////////////////////
        // Интерфейс IProvider
        ///////////////////////////////////////////////////////////////////////
        public virtual IFactory Factory
		{ 
			get { return factory; } 
		}
		public virtual string Name
		{
			get { return name; }
		}
		public abstract IRand GetRand(RandType type);
		public abstract IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory);
		public abstract IAlgorithm CreateAlgorithm(
			AlgorithmIdentifier parameters, Type type, params object[] context);
        ///////////////////////////////////////////////////////////////////////
        // Поддержка асимметричных ключей
        ///////////////////////////////////////////////////////////////////////
        public abstract NKeyHandle ImportPublicKey(IPublicKey publicKey);
        public abstract NKeyHandle ImportKeyPair(Container container, uint keyType, 
            int exportable, SubjectPublicKeyInfo pubInfo, PrivateKeyInfo privInfo);
		/// <summary>
		/// The public key is decoded with the provider's stored factory, not with the keyFactory
		/// parameter.
		/// </summary>
		public virtual IPublicKey ExportPublicKey(IKeyFactory keyFactory, NKeyHandle hPublicKey)
		{
            // получить открытый ключ
            SubjectPublicKeyInfo publicInfo = GetPublicKeyInfo(hPublicKey);
            // вернуть закодированный открытый ключ
            return PKI.DecodePublicKey(factory, publicInfo);
		}
        /// <summary>
        /// With a container the private key is bound to it, so later operations go through the
        /// container. Otherwise it is bound to this provider.
        /// </summary>
        public virtual IPrivateKey GetPrivateKey(IKeyFactory keyFactory, Container container, NKeyHandle hKeyPair)
        {
            if (container != null)
                return new NPrivateKey(container, keyFactory, hKeyPair);
            return new NPrivateKey(this, keyFactory, hKeyPair);
        }
        /// <summary>
        /// A null container calls the key handle directly. Otherwise the container adds its mode
        /// flags and runs the call through Invoke.
        /// </summary>
        public static byte[] Decrypt(Container container, NKeyHandle hKey, IntPtr padding, byte[] data, uint flags)
        {
            if (container == null) return hKey.Decrypt(padding, data, flags);
            return container.Decrypt(hKey, padding, data, flags);
        }
        /// <summary>
        /// Dispatches the same way as Decrypt, for signing a hash.
        /// </summary>
        public static byte[] SignHash(Container container, NKeyHandle hKey, IntPtr padding, byte[] hash, uint flags)
        {
            if (container == null) return hKey.SignHash(padding, hash, flags);
            return container.SignHash(hKey, padding, hash, flags);
        }
        /////////////////////////////////////////////////////////////////////
        // Освобождение ресурсов
        /////////////////////////////////////////////////////////////////////
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Frees the native provider handle only on the disposing path.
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
        private NProviderHandle hProvider; 
        /// <summary>
        /// The factory and name are returned by their properties.
        /// </summary>
        private IFactory factory; private string name;
	}
    
}
