/*
 * Exposes a CSP as an RSA provider with a single smart-card store. It maps an algorithm OID plus a
 * requested interface type to CSP-backed hash, HMAC, RSA encryption, signature and key-exchange
 * objects. The constructor builds the store and disposes the provider if that fails. Dispose
 * releases the store before the base state. A lookup that matches no OID for the given type
 * returns null. The same OID can give different objects depending on the type asked for, as
 * rsaEncryption does for encryption, signing or key transport.
 */
using System;

using Aladdin.CAPI;

namespace Aladdin.CAPI.ANSI.PRILEREN.CSP
{
	public class Provider : Microsoft.CSP.ProviderRSA, IProviderRSA
	{
		/// <summary>
		/// Created once in the constructor and handed out by both store methods, then released in
		/// Cleanup.
		/// </summary>
		private Aladdin.CAPI.ProviderStore store;

		public Provider(IFactory factory) : base(factory, 1, "eToken Base Cryptographic Provider")
		{
			// The flag records whether the store was built. If SCardStore throws, the finally
			// block disposes the partly built provider before the exception leaves, and Cleanup
			// then skips the null store.
			bool success = false;
			try 
			{
				store = new SCardStore(this); success = true;
			}
			finally
			{
				if (success == false) Dispose(true);
			}
		}

		private void Cleanup()
		{
			if (store != null) store.Dispose();
		}

		// список контейнеров
		public override ProviderStore[] GetStores(IScope scope)
		{
			// The scope is ignored, so the result is always a one-element array holding the same
			// store.
			ProviderStore[] list = new ProviderStore[1]; list[0] = store; return list;
		}

		// объект доступа к контейнерам
		public override ProviderStore GetStore(string name)
		{
			// Any name, including null, returns the single store.
			return store;
		}

		// генератор ключей
		public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
		{
			// указанный алгоритм
			if (keyFactory.Oid == "1.2.840.113549.1.1.1") 
				return new Microsoft.CSP.RSA.KeyPairGenerator(this, keyFactory);

			// не найден
			return null;
		}

		/// <summary>
		/// Unlike the overload that takes a key factory, this one always builds a fresh ANSI RSA
		/// key factory and passes the requested modulus size in bits.
		/// </summary>
		public override IKeyPairGenerator CreateGeneratorRSA(int bits)
		{
			// создать генератор
			return new Microsoft.CSP.RSA.KeyPairGenerator(this, new Aladdin.CAPI.ANSI.RSA.KeyFactory(), bits);
		}

		// интерфейс алгоритмов
		public override IAlgorithm CreateAlgorithm(Aladdin.ASN1.ISO.AlgorithmIdentifier parameters,
			 Type type, params object[] context)
		{
			// алгоритм
			string algOid = parameters.Algorithm.Value;

			// хэширование
			if (type == typeof(IHash))
			{
				// Hash objects are bound to the provider's context handle, so they run inside this
				// CSP.
				if (algOid == "1.2.840.113549.2.2"     ) return new Microsoft.CSP.MD2 (Handle.Context); // mD2
				if (algOid == "1.2.840.113549.2.5"     ) return new Microsoft.CSP.MD5 (Handle.Context); // MD5
				if (algOid == "1.3.14.3.2.26"          ) return new Microsoft.CSP.SHA1(Handle.Context); // SHA1
				if (algOid == "2.16.840.1.101.3.4.2.1" ) return new Microsoft.CSP.SHA256(Handle.Context); // SHA256
				if (algOid == "2.16.840.1.101.3.4.2.2" ) return new Microsoft.CSP.SHA384(Handle.Context); // SHA384
				if (algOid == "2.16.840.1.101.3.4.2.3" ) return new Microsoft.CSP.SHA512(Handle.Context); // SHA512
			} // end if

			// имитовставка
			if (type == typeof(IMac))
			{
				// Each HMAC wraps a new CSP hash of the matching kind. Two different OIDs both map
				// to HMAC over SHA1.
				if (algOid == "1.3.6.1.5.5.8.1.1"      ) return new HMAC(new Microsoft.CSP.MD5   (Handle.Context)); // HmacMD5
				if (algOid == "1.3.6.1.5.5.8.1.2"      ) return new HMAC(new Microsoft.CSP.SHA1  (Handle.Context)); // HmacSHA1
				if (algOid == "1.2.840.113549.2.7"     ) return new HMAC(new Microsoft.CSP.SHA1  (Handle.Context)); // HmacSHA1
				if (algOid == "1.2.840.113549.2.9"     ) return new HMAC(new Microsoft.CSP.SHA256(Handle.Context)); // HmacSHA256
				if (algOid == "1.2.840.113549.2.10"    ) return new HMAC(new Microsoft.CSP.SHA384(Handle.Context)); // HmacSHA384
				if (algOid == "1.2.840.113549.2.11"    ) return new HMAC(new Microsoft.CSP.SHA512(Handle.Context)); // HmacSHA512
			} // end if

            // асимметричное шифрование
            if (type == typeof(IAsymmetricEncryption))
            {
				// PKCS#1 v1.5
				if (algOid == "1.2.840.113549.1.1.1") 
					return new Microsoft.CSP.RSA.Encryption(this, 0x0000000              );
				if (algOid == "1.2.840.113549.1.1.7") 
				{
					// OAEP is accepted only when its parameter sequence is empty. Any explicit
					// parameters raise NotSupportedException rather than falling through to null.
					Aladdin.ASN1.Sequence sequence = new Aladdin.ASN1.Sequence(parameters.Parameters);
					if (sequence.Length != 0) throw new NotSupportedException();
					return new Microsoft.CSP.RSA.Encryption(this, 0x00000040); // CRYPT_OAEP
				}
            } // end if

            // асимметричное расшифрование
            if (type == typeof(IAsymmetricDecryption))
            {
				// PKCS#1 v1.5
				if (algOid == "1.2.840.113549.1.1.1") 
					return new Microsoft.CSP.RSA.Decryption(this, 0x0000000              );
				if (algOid == "1.2.840.113549.1.1.7") 
				{
					// This is the same check as for encryption, so encryption and decryption
					// accept the same OAEP forms.
					Aladdin.ASN1.Sequence sequence = new Aladdin.ASN1.Sequence(parameters.Parameters);
					if (sequence.Length != 0) throw new NotSupportedException();
					return new Microsoft.CSP.RSA.Decryption(this, 0x00000040); // CRYPT_OAEP
				}
            } // end if

            // хэширование и подпись
            if (type == typeof(ISignHash))
            {
				// Signing a ready hash needs only the rsaEncryption OID, and the hash algorithm is
				// not fixed here.
				if (algOid == "1.2.840.113549.1.1.1") return new Microsoft.CSP.RSA.SignHash(this);
            } // end if

            // проверка подписи
            if (type == typeof(IVerifyHash))
            {
				if (algOid == "1.2.840.113549.1.1.1") return new Microsoft.CSP.RSA.VerifyHash(this);
            } // end if

            // подписанные данные
            if (type == typeof(ISignData))
            {
                // Each signature OID fixes the hash. For example, 1.2.840.113549.1.1.11 becomes
                // SignData over 2.16.840.1.101.3.4.2.1, the SHA-256 identifier, with explicit NULL
                // parameters.
                if (algOid == "1.2.840.113549.1.1.2") return new Microsoft.CSP.RSA.SignData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("1.2.840.113549.2.2", Aladdin.ASN1.Null.Instance)); // md2WithRSAEncryption
                if (algOid == "1.2.840.113549.1.1.4") return new Microsoft.CSP.RSA.SignData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("1.2.840.113549.2.5", Aladdin.ASN1.Null.Instance)); // md5WithRSAEncryption
                if (algOid == "1.2.840.113549.1.1.5") return new Microsoft.CSP.RSA.SignData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("1.3.14.3.2.26", Aladdin.ASN1.Null.Instance)); // sha1WithRSAEncryption
                if (algOid == "1.2.840.113549.1.1.11") return new Microsoft.CSP.RSA.SignData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", Aladdin.ASN1.Null.Instance)); // sha256WithRSAEncryption
                if (algOid == "1.2.840.113549.1.1.12") return new Microsoft.CSP.RSA.SignData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", Aladdin.ASN1.Null.Instance)); // sha384WithRSAEncryption
                if (algOid == "1.2.840.113549.1.1.13") return new Microsoft.CSP.RSA.SignData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", Aladdin.ASN1.Null.Instance)); // sha512WithRSAEncryption
            } // end if

            // проверка подписанных данных
            if (type == typeof(IVerifyData))
            {
				// This mirrors the signing table entry by entry, so a signature made under one OID
				// is checked with the same hash identifier.
				if (algOid == "1.2.840.113549.1.1.2") return new Microsoft.CSP.RSA.VerifyData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("1.2.840.113549.2.2", Aladdin.ASN1.Null.Instance)); // md2WithRSAEncryption
                if (algOid == "1.2.840.113549.1.1.4") return new Microsoft.CSP.RSA.VerifyData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("1.2.840.113549.2.5", Aladdin.ASN1.Null.Instance)); // md5WithRSAEncryption
                if (algOid == "1.2.840.113549.1.1.5") return new Microsoft.CSP.RSA.VerifyData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("1.3.14.3.2.26", Aladdin.ASN1.Null.Instance)); // sha1WithRSAEncryption
                if (algOid == "1.2.840.113549.1.1.11") return new Microsoft.CSP.RSA.VerifyData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", Aladdin.ASN1.Null.Instance)); // sha256WithRSAEncryption
                if (algOid == "1.2.840.113549.1.1.12") return new Microsoft.CSP.RSA.VerifyData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", Aladdin.ASN1.Null.Instance)); // sha384WithRSAEncryption
                if (algOid == "1.2.840.113549.1.1.13") return new Microsoft.CSP.RSA.VerifyData(this,
					new Aladdin.ASN1.ISO.AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", Aladdin.ASN1.Null.Instance)); // sha512WithRSAEncryption
            } // end if

			// обмен ключами
			if (type == typeof(IKeyTransmit))
			{
                // Key transport and key receipt both accept only rsaEncryption.
                if (algOid == "1.2.840.113549.1.1.1") return new Microsoft.CSP.RSA.KeyTransmit(this);
			} // end if

			// обмен ключами
			if (type == typeof(IKeyRecieve))
			{
                if (algOid == "1.2.840.113549.1.1.1") return new Microsoft.CSP.RSA.KeyRecieve(this);
			} // end if

			// алгоритм неизвестен
			return null;
		}

		// освобождение ресурсов
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// On the finalizer path only base cleanup runs, and the store, a managed object, is
			// left alone.
			if (disposing == false) { base.Dispose(false); return; }

			// The finally block makes sure the base state is released even when disposing the
			// store throws.
			try { Cleanup(); }

            // освобождение базового состояния
            finally { base.Dispose(true); }
		}
	}
}
