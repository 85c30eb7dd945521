/*
 * Supplies abstract bases that bind CAPI algorithm interfaces (key pair generation, hashing, MAC,
 * hash signing and signature verification) to a CNG algorithm provider handle. Each base receives
 * a BProviderHandle in its constructor, keeps it for its lifetime and destroys it in
 * Dispose(true), so it takes over the handle it is given. Hash and Mac keep a per-operation hash
 * handle: Init creates it from the provider, Update feeds data into it, and Finish reads the
 * digest and destroys it, so Init must precede each Update/Finish round. BSignHash and BVerifyHash
 * import a key on every call through an abstract import method, run the operation, and destroy the
 * imported key handle whether the operation succeeds or throws.
 */
using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
	////////////////////////////////////////////////////////////////////////
	public abstract class BKeyPairGenerator : SoftwareKeyPairGenerator, IDisposable
	{
		// конструктор
        public BKeyPairGenerator(BProviderHandle hProvider, 
            IRand rand, IFactory factory, IKeyFactory keyFactory) : base(rand, factory, keyFactory)
		{
            // The generator keeps the provider handle and destroys it when disposed; the rand,
            // factory and key factory are handed to SoftwareKeyPairGenerator.
            this.hProvider = hProvider; 
		}
	
		////////////////////////////////////////////////////////////////////
		protected virtual void Dispose(bool disposing)
		{
			// Only the explicit Dispose path releases the provider handle; with disposing false
			// nothing is touched.
			if (disposing)
			{
				// освободить ресурсы
                hProvider.Destroy();
			}
		}

		////////////////////////////////////////////////////////////////////
		public void Dispose()
		{
			Dispose(true); GC.SuppressFinalize(this);
		}

		///////////////////////////////////////////////////////////////////////
        protected BProviderHandle hProvider;
	}
}

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
	////////////////////////////////////////////////////////////////////////
    public abstract class Hash : IHash
	{
		// конструктор
		protected Hash(BProviderHandle hProvider)
		{
            // сохранить параметры
            this.hProvider = hProvider;
		}

		////////////////////////////////////////////////////////////////////
		public virtual int HashSize 
		{
			// Queries the provider's HashDigestLength property on every read instead of caching
			// it, and casts the result to int; a provider reporting 32 gives a HashSize of 32.
			get 
			{
				// получить размер в байтах
				return (int)Handle.GetParamL(hProvider,
                    "HashDigestLength" /* pszParam */, 
				    0 /* dwFlags */);
			}
		}
		
		////////////////////////////////////////////////////////////////////
		public virtual BHashHandle Construct() 
		{
			// создать хэширование
			return hProvider.CreateHash(null, 0);
		}

		////////////////////////////////////////////////////////////////////
		public virtual void Init()
		{
            // создать хэширование
            hHash = Construct();
		}

		////////////////////////////////////////////////////////////////////
		public virtual void Update(byte[] data, int dataOff, int dataLen)
		{
            // захэшировать данные
            hHash.HashData(data, dataOff, dataLen, 0 /* dwFlags */);
		}

		////////////////////////////////////////////////////////////////////
		public virtual int Finish(byte[] buffer, int bufferOff)
		{
            // Copies the whole digest into buffer at bufferOff, so buffer needs at least
            // hash.Length bytes from that offset. The hash handle is destroyed in finally even if
            // the copy throws, so Init has to be called again before the next hashing round.
            try
            {
                // получить дайджест
                byte[] hash = hHash.FinishHash(0 /* dwFlags */);

                // скопировать дайджест
                Array.Copy(hash, 0, buffer, bufferOff, hash.Length);

                // вернуть размер дайджеста
                return hash.Length;
            }
            finally
            {
                // освободить ресурсы
                hHash.Destroy(); 
            }
		}
		
		////////////////////////////////////////////////////////////////////
		protected virtual void Dispose(bool disposing)
		{
            // Destroys both the current hash handle and the provider handle this object took over,
            // so neither the object nor that provider handle can be used afterwards.
            if (disposing)
            {
                // освободить ресурсы
                hHash.Destroy(); hProvider.Destroy();
            }
		}

		////////////////////////////////////////////////////////////////////
		public void Dispose() 
        {
            Dispose(true); GC.SuppressFinalize(this);     
        }
		
        ////////////////////////////////////////////////////////////////////
        public abstract int BlockSize { get; }

        // параметры и контекст
        protected BProviderHandle hProvider;
		/// <summary>
		/// Per-operation state: set by Init, used by Update and Finish, and replaced on the next
		/// Init.
		/// </summary>
		BHashHandle				  hHash;
	}
}

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
	////////////////////////////////////////////////////////////////////////
    public abstract class Mac : IMac
	{
		// конструктор
		protected Mac(BProviderHandle hProvider)
		{
            // сохранить параметры
            this.hProvider = hProvider;
		}

		////////////////////////////////////////////////////////////////////
		public virtual int HashSize 
		{
			get 
			{
				// получить размер в байтах
				return (int)Handle.GetParamL(hProvider,
                    "HashDigestLength" /* pszParam */, 
				    0 /* dwFlags */);
			}
		}

        ////////////////////////////////////////////////////////////////////
        public abstract int KeySize { get; }
		
        ////////////////////////////////////////////////////////////////////
        public virtual int[] KeySizes 
        { 
            get 
            {
                // A KeySize of -1 maps to an empty array, meaning no fixed size; any other value,
                // such as 32, gives the one-element array {32}. KeySize is read twice, so an
                // override has to return the same value each time.
                if (KeySize == -1)
                {
                    // все допустимые размеры 
                    return new int[] {};
                }
                
                // единственный размер                
                return new int[] { KeySize };
            }
        }

		////////////////////////////////////////////////////////////////////
		public virtual BHashHandle Construct(byte[] key)
		{
			//  создать хэширование
			return hProvider.CreateHash(key, 0);
		}

		////////////////////////////////////////////////////////////////////
		public virtual void Init(IKey key)
		{
            // The check runs before Construct, so a key without a value fails before any hash
            // handle is created and leaves hHash as it was.
            if (key.Value == null) 
            {
                // указанный размер не подходит для алгоритма
                throw new CryptographicException(-2146893821); 
            }

            // создать хэширование
			hHash = Construct(key.Value);
		}

		////////////////////////////////////////////////////////////////////
		public virtual void Update(byte[] data, int dataOff, int dataLen)
		{
            // захэшировать данные
            hHash.HashData(data, dataOff, dataLen, 0 /* dwFlags */);
		}

		////////////////////////////////////////////////////////////////////
		public virtual int Finish(byte[] buffer, int bufferOff)
		{
			// Follows the same flow as Hash.Finish: the MAC is copied into buffer at bufferOff,
			// the keyed hash handle is destroyed in finally, and Init with a key is needed before
			// the next MAC.
			try
            {
                // получить дайджест
                byte[] hash = hHash.FinishHash(0 /* dwFlags */);

                // скопировать дайджест
                Array.Copy(hash, 0, buffer, bufferOff, hash.Length);

                // вернуть размер дайджеста
                return hash.Length;
            }
            finally
            {
                // освободить ресурсы
                hHash.Destroy(); 
            }
		}
		
		////////////////////////////////////////////////////////////////////
		protected virtual void Dispose(bool disposing)
		{
            if (disposing)
            {
                // освободить ресурсы
                hHash.Destroy(); hProvider.Destroy();
            }
		}

		////////////////////////////////////////////////////////////////////
		public void Dispose() 
        {
            Dispose(true); GC.SuppressFinalize(this);
        }
		
        ////////////////////////////////////////////////////////////////////
        protected BProviderHandle hProvider;
		/// <summary>
		/// Created from the key bytes in Init and destroyed by Finish or Dispose.
		/// </summary>
		BHashHandle				 hHash;
	}
}

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
	////////////////////////////////////////////////////////////////////////
	public abstract class BSignHash : ISignHash
	{
		// конструктор
		public BSignHash(BProviderHandle hProvider)
		{
			// сохранить параметры
            this.hProvider = hProvider;
		}
		
		////////////////////////////////////////////////////////////////////
		public virtual byte[] Sign(IPrivateKey privateKey, IRand rand,
            AlgorithmIdentifier hashAgorithm, byte[] hash)
		{
            // импортировать ключ
            BKeyHandle hPrivateKey = ImportPrivateKey(privateKey);
            // The imported key handle is destroyed in finally, so it is released whether signing
            // returns or throws; the protected virtual Sign overload called here lets subclasses
            // change how the imported key signs, for example the padding passed.
            try
            {
                // подписать дайджест
                return Sign(privateKey.KeyFactory, hPrivateKey, hashAgorithm, hash);
            }
            // освободить ресурсы
            finally { hPrivateKey.Destroy(); }
		}
		
		////////////////////////////////////////////////////////////////////
		protected abstract BKeyHandle ImportPrivateKey(IPrivateKey privateKey);
        
        ////////////////////////////////////////////////////////////////////
		protected virtual byte[] Sign(IKeyFactory keyFactory, BKeyHandle hPrivateKey,
            AlgorithmIdentifier hashAgorithm, byte[] hash)
		{
			//  после импорта подписываем дайджест
            return hPrivateKey.SignHash(
                IntPtr.Zero, /* pPadding */ hash, 0 /* dwFlags */);
		}
		
		////////////////////////////////////////////////////////////////////
		protected virtual void Dispose(bool disposing)
		{
			// Only the provider handle is owned here; imported key handles never outlive a single
			// Sign call.
			if (disposing)
			{
                // освободить ресурсы
                hProvider.Destroy();
			}
		}

		////////////////////////////////////////////////////////////////////
		public void Dispose() 
        {
            Dispose(true); GC.SuppressFinalize(this);
        }

		///////////////////////////////////////////////////////////////////////
        protected BProviderHandle hProvider;
	}
}

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
	////////////////////////////////////////////////////////////////////////
	public abstract class BVerifyHash : IVerifyHash
	{
		// конструктор
		public BVerifyHash(BProviderHandle hProvider)
		{
			// сохранить переданные параметры
			this.hProvider = hProvider;
		}
		
        ////////////////////////////////////////////////////////////////////
		protected abstract BKeyHandle ImportPublicKey(IPublicKey publicKey);

		////////////////////////////////////////////////////////////////////
		public virtual bool Verify(IPublicKey publicKey, 
            AlgorithmIdentifier hashAgorithm, byte[] hash, byte[] signature)
		{
            // импортировать ключ
            BKeyHandle hPublicKey = ImportPublicKey(publicKey);
            // проверить подпись
            try { Verify(publicKey.KeyFactory, hPublicKey, hashAgorithm, hash, signature); return true; }
            // обработать неверную подпись
            catch (System.Security.Cryptography.CryptographicException e) 
            { 
                // A rejected signature surfaces as a thrown exception. Only exceptions that
                // Handle.InvalidSignature accepts become false, and any other
                // CryptographicException is rethrown. In every outcome the finally still destroys
                // the imported public key.
                if (!Handle.InvalidSignature(e)) throw; return false; 
            }
            // освободить ресурсы
            finally { hPublicKey.Destroy(); }
		}
        
        ////////////////////////////////////////////////////////////////////
		protected virtual void Verify(IKeyFactory keyFactory, BKeyHandle hPublicKey,
            AlgorithmIdentifier hashAgorithm, byte[] hash, byte[] signature)
		{
			// после импорта проверяем дайджест
			hPublicKey.VerifySignature(IntPtr.Zero, 
                hash, signature, 0 /* dwFlags */);
		}
		
		////////////////////////////////////////////////////////////////////
		protected virtual void Dispose(bool disposing)
		{
			// Releases only the provider handle; each imported public key is already destroyed
			// inside its Verify call.
			if (disposing)
			{
                // освободить ресурсы
                hProvider.Destroy();
			}
		}

		////////////////////////////////////////////////////////////////////
		public void Dispose() 
        {
            Dispose(true); GC.SuppressFinalize(this);
        }

        ////////////////////////////////////////////////////////////////////
        protected BProviderHandle hProvider;
	}
}
