/*
 * Signs and verifies precomputed hashes through CNG. NSignHash casts the private key to
 * NPrivateKey, takes its container and handle, and passes them with the key factory to a protected
 * Sign overload. By default that overload calls NProvider.SignHash with no padding info and zero
 * flags, and subclasses can override it per algorithm. NVerifyHash imports the public key through
 * the provider given to its constructor and runs the protected Verify, which by default calls
 * VerifySignature on the imported handle, also with no padding and zero flags. A returned call
 * means true. The imported handle is destroyed in every outcome.
 */
using System;
using System.Security.Permissions;
using System.Runtime.ExceptionServices;
using System.Runtime.ConstrainedExecution;
using System.Security;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
    ////////////////////////////////////////////////////////////////////////
    public abstract class NSignHash : ISignHash
    {
        // подписать дайджест
        public virtual byte[] Sign(IPrivateKey privateKey, IRand rand,
            AlgorithmIdentifier hashAgorithm, byte[] hash)
        {
            // взять параметры ключ
            NPrivateKey key = (NPrivateKey)privateKey; 
            // The cast accepts only NPrivateKey, and any other IPrivateKey throws
            // InvalidCastException. Handle returns a fresh duplicate, and Container is null for
            // keys created from a provider.
            Container container = key.Container; NKeyHandle hPrivateKey = key.Handle; 
            
            // в зависимости от алгоритма
		    return Sign(privateKey.KeyFactory, container, hPrivateKey, hashAgorithm, hash);
        }

        ////////////////////////////////////////////////////////////////////
	    protected virtual byte[] Sign(IKeyFactory keyFactory, Container container,
		    NKeyHandle hPrivateKey, AlgorithmIdentifier hashAgorithm, byte[] hash)
	    {
            // выполнить подпись
            return NProvider.SignHash(container, hPrivateKey, IntPtr.Zero, /* pPadding */ 
                hash, 0 /* dwFlags */);
	    }
    }
}

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
    ////////////////////////////////////////////////////////////////////////
    public abstract class NVerifyHash : IVerifyHash
    {
        // параметры
        protected NProvider provider;

        ////////////////////////////////////////////////////////////////////
        public NVerifyHash(NProvider provider)
        {
            // сохранить переданные параметры
            this.provider = provider;
        }
        
        ////////////////////////////////////////////////////////////////////
	    public virtual bool Verify(IPublicKey publicKey, 
            AlgorithmIdentifier hashAgorithm, byte[] hash, byte[] signature)
	    {
            // импортировать ключ
            NKeyHandle hPublicKey = provider.ImportPublicKey(publicKey);
            // проверить подпись
            try { Verify(publicKey.KeyFactory, hPublicKey, hashAgorithm, hash, signature); return true; }
            // обработать неверную подпись
            catch (System.Security.Cryptography.CryptographicException e) 
            { 
                // Only an exception that Handle.InvalidSignature accepts becomes a false result.
                // Any other cryptographic failure is rethrown by the bare throw with its stack
                // intact. Either way, the finally block still destroys the imported key handle.
                if (!Handle.InvalidSignature(e)) throw; return false; 
            }
            // освободить ресурсы
            finally { hPublicKey.Destroy(); }
	    }

        ////////////////////////////////////////////////////////////////////
	    protected virtual void Verify(IKeyFactory keyFactory, NKeyHandle hPublicKey, 
		    AlgorithmIdentifier hashAgorithm, byte[] hash, byte[] signature)
	    {
		    // после импорта проверяем дайджест
		    hPublicKey.VerifySignature(IntPtr.Zero,
                hash, signature, 0 /* dwFlags */);
	    }
    }
}
