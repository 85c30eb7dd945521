/*
 * Derives a Diffie-Hellman session key from a private key and the other party's public key.
 * Generate supplies 64 random bytes that the caller must pass back as the random argument of
 * DeriveKey. DeriveKey computes the raw shared secret and turns it into key material with SHA-1,
 * using the wrapping algorithm and key size given to the constructor.
 */
using PostSharp.Aspects;
using Aladdin.Logging;
using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.ANSI.DH 
{
	///////////////////////////////////////////////////////////////////////////
	// Схемы выработки ключа Диффи-Хеллмана
	///////////////////////////////////////////////////////////////////////////
	public class KeyDeriveX : IKeyDeriveX 
	{
		/// <summary>
		/// Passed unchanged to the key-encryption-key derivation for every DeriveKey call.
		/// </summary>
		private AlgorithmIdentifier wrapParameters; 
		/// <summary>
		/// Requested size of the derived key, passed unchanged to the derivation.
		/// </summary>
		private int                 keySize; 
	    
	    // конструктор
	    [PublicAspect] public KeyDeriveX(
            AlgorithmIdentifier wrapParameters, int keySize)
	    {
	        // Neither value is checked here, so a bad identifier or size only fails later inside
	        // DeriveKey.
	        this.wrapParameters = wrapParameters; this.keySize = keySize;
	        
	    }
	
		// сгенерировать случайные данные
        [PublicAspect] public byte[] Generate(CAPI.IPublicKey publicKey, IRand rand)
        {
            // создать случайные данные
            byte[] sharedInfo = new byte[4 * 16]; rand.Generate(sharedInfo, 0, 4 * 16);

            // вернуть случайные данные
            return sharedInfo;
        }

        // выработать сессионный ключ
        [PublicAspect] public IKey DeriveKey(
            CAPI.IPrivateKey privateKey, CAPI.IPublicKey publicKey, byte[] random)
		{
            // Both casts throw InvalidCastException for keys of another algorithm; p comes from
            // the private key's factory only, and the public key's parameters are not compared
            // with it.
            IPrivateKey key = (IPrivateKey)privateKey; IPublicKey shared = (IPublicKey)publicKey;

            // получить параметры
            IParameters parameters = (IParameters)key.KeyFactory.Parameters;

            // проверить диапазон открытого ключа
            if (shared.Y.CompareTo(BigInteger.One) <= 0 || 
                shared.Y.CompareTo(parameters.P.Subtract(BigInteger.One)) >= 0)
            {
                // Y of 0, 1 or p−1 is rejected because such a value makes Z equal to 0, 1 or ±1
                // whatever x is; for a 2048-bit p, the fixed-length Z below is (2048+7)/8 = 256
                // bytes with leading zero padding.
                throw new System.ArgumentException();
            }

            // вычислить разделенный секрет
            BigInteger Z = shared.Y.ModPow(key.X, parameters.P);

            // закодировать разделенный секрет
            byte[] zz = Tools.I2OSP(Z, (parameters.P.BitLength + 7) / 8);

            // реализовать X9.42-PRF
            byte[] kek = Tools.CalculateDHKEK(wrapParameters, new SHA1(), zz, random, keySize);

            // сформировать ключ
            return Key.FromBinary(kek);
		}
	};
};
