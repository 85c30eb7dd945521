/*
 * Maps ASN.1 algorithm identifiers to implementations built on Windows CNG, and keeps a table of
 * key storage providers for the rest of the library. Each request is resolved by comparing the
 * identifier's object identifier string, and for the right interface type, against a fixed set of
 * branches. Each matching branch opens a fresh handle on the "Microsoft Primitive Provider" and
 * wraps it in a CNG-backed object. Identifiers or types not listed here go to the shared ANSI
 * factory singleton, so this class only overrides the cases it can serve natively. In
 * CreateAlgorithm, the base class is asked first and wins whenever it returns something.
 */
using System;
using System.Collections.Generic;

using Aladdin.Math;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS1;

using Aladdin.CAPI.CNG;
using Aladdin.CAPI.ANSI.RSA;
using Aladdin.CAPI.ANSI.DSA;
using Aladdin.CAPI.ANSI.DH;

using Aladdin.CAPI.ANSI.Microsoft.CNG.RSA;
using Aladdin.CAPI.ANSI.Microsoft.CNG.DSA;
using Aladdin.CAPI.ANSI.Microsoft.CNG.DH;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG
{
	///////////////////////////////////////////////////////////////////////////////
	// Фабрика алгоритмов
	///////////////////////////////////////////////////////////////////////////////
	public class Factory : CAPI.Factory, IFactoryRSA
	{
		/// <summary>
		/// Passed as the third BProviderHandle argument in every IMac branch, so the hash algorithm
		/// is opened in its HMAC form rather than as a plain digest.
		/// </summary>
		private const uint BCRYPT_ALG_HANDLE_HMAC_FLAG = 0x00000008;

		/// <summary>
		/// Keyed by each provider's own Name property, so lookups from the Providers property must
		/// use exactly that string.
		/// </summary>
		private Dictionary<string, IProvider> providers;

		// конструктор
		public Factory()
		{
			// Creating the providers opens the key storage providers, so a failure there makes the
			// whole factory construction fail.
			providers = new Dictionary<string, IProvider>();

			// добавить поставщиков
			IProvider provider = new NSoftwareProvider(this); providers.Add(provider.Name, provider);
			// Dictionary.Add throws ArgumentException on a duplicate key, so two providers
			// reporting the same Name would make the constructor throw.
			provider = new NSCardProvider(this); providers.Add(provider.Name, provider);
		}


		//////////////////////////////////////////////////////////////////////
		// Набор поддерживаемых провайдеров
		//////////////////////////////////////////////////////////////////////
		public override Dictionary<string, IProvider> Providers
		{
			get {
	
				// Hands out the internal dictionary itself rather than a copy, so any change a
				// caller makes is seen by everyone else using this factory.
				return providers;
			}
		}


		//////////////////////////////////////////////////////////////////////
		// Получить фабрику ключей
		//////////////////////////////////////////////////////////////////////
		public override IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters)
		{
			string oid = parameters.Algorithm.Value;

			// Проверить идентификатор алгоритма
			if (oid == "1.2.840.113549.1.1.1") return new ANSI.RSA.KeyFactory();
            // The RSA key factory takes no arguments, while the DSA and DH factories get the ASN.1
            // parameters field, which carries their domain parameters, straight from the
            // identifier.
            if (oid == "1.2.840.10040.4.1"   ) return new ANSI.DSA.KeyFactory(parameters.Parameters);
            if (oid == "1.2.840.10046.2.1"   ) return new ANSI.DH .KeyFactory(parameters.Parameters);

			// Unlike CreateGenerator, unknown identifiers are not forwarded to the ANSI factory
			// here, so callers must be ready for a null result.
			return null;
		}

		//////////////////////////////////////////////////////////////////////
		// Создать генератор ключей
		//////////////////////////////////////////////////////////////////////
		public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand)
		{
			// Проверить идентификатор алгоритма
			if (keyFactory.Oid == "1.2.840.113549.1.1.1")
			{
				// The key factory's Oid chooses the branch, using the same three identifiers that
				// GetKeyFactory accepts. The new provider handle is handed to the generator and is
				// not disposed in this method.
				BProviderHandle hProvider = new BProviderHandle("Microsoft Primitive Provider", "RSA");
				return new RSA.BKeyPairGenerator(hProvider, this, keyFactory);
			}
			if (keyFactory.Oid == "1.2.840.10040.4.1")
			{
				BProviderHandle hProvider = new BProviderHandle("Microsoft Primitive Provider", "DSA");
				// Of the three CNG generators, only the DSA one receives the random source. The
				// RSA and DH generators are given only the handle, this factory and the key
				// factory.
				return new DSA.BKeyPairGenerator(hProvider, rand, this, keyFactory);
			}
            if (keyFactory.Oid == "1.2.840.10046.2.1")
            {
                BProviderHandle hProvider = new BProviderHandle("Microsoft Primitive Provider", "DH");
                return new DH.BKeyPairGenerator(hProvider, this, keyFactory);
            }

			// Any other key type is generated by the ANSI factory singleton with the same key
			// factory and random source.
			return ANSI.Factory.Instance.CreateGenerator(keyFactory, rand);
		}


        /////////////////////////////////////////////////////////////////////
        // Создать генератор ключей RSA
        /////////////////////////////////////////////////////////////////////
        public virtual IKeyPairGenerator CreateGeneratorRSA(int bits, IRand rand)
        {
            // With no AlgorithmIdentifier to work from, a new ANSI RSA key factory is built here,
            // and bits sets the size of the key to generate.
            BProviderHandle hProvider = new BProviderHandle("Microsoft Primitive Provider", "RSA");
            return new RSA.BKeyPairGenerator(hProvider, this, new ANSI.RSA.KeyFactory(), bits);
        }


        //////////////////////////////////////////////////////////////////////
        // Создание алгоритма
        //////////////////////////////////////////////////////////////////////
        public override IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params object[] context)
		{
			// Создать заданный алгоритм
			IAlgorithm algorithm = base.CreateAlgorithm(parameters, type);
			// The base class gets first refusal, so an identifier it handles never reaches the CNG
			// branches below. The context arguments are not forwarded to it.
			if (algorithm != null) return algorithm;

			// Получить идентификатор алгоритма
			string oid = (string)parameters.Algorithm.Value;

			// Проверить тип алгоритма
			if (type == typeof(IHash))
			{
				// Проверить идентификатор алгоритма
				if (oid == "1.2.840.113549.2.2") {

					// Each hash branch opens the primitive provider under a CNG algorithm name,
					// such as "MD2" here, and wraps the handle in the matching hash class. The
					// identifier's parameters field is not read for any hash.
					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "MD2");
					return new MD2(hProvider);
				}
				if (oid == "1.2.840.113549.2.4") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "MD4");
					return new MD4(hProvider);
				}
				if (oid == "1.2.840.113549.2.5") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "MD5");
					return new MD5(hProvider);
				}
				if (oid == "1.3.14.3.2.26") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "SHA1");
					return new SHA1(hProvider);
				}
				if (oid == "2.16.840.1.101.3.4.2.1") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "SHA256");
					return new SHA256(hProvider);
				}
				if (oid == "2.16.840.1.101.3.4.2.2") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "SHA384");
					return new SHA384(hProvider);
				}
				if (oid == "2.16.840.1.101.3.4.2.3") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "SHA512");
					return new SHA512(hProvider);
				}
			}
			// Every HMAC branch uses the same HMAC wrapper. Only the CNG hash name differs between
			// them, and it is opened with the HMAC flag.
			if (type == typeof(IMac))
			{
				// Проверить идентификатор алгоритма
				if (oid == "1.3.6.1.5.5.8.1.1") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "MD5", BCRYPT_ALG_HANDLE_HMAC_FLAG);
					return new HMAC(hProvider);
				}
				if (oid == "1.3.6.1.5.5.8.1.2") {

					// This identifier and the one two branches below both resolve to HMAC over
					// "SHA1", so two different OIDs give the same algorithm.
					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "SHA1", BCRYPT_ALG_HANDLE_HMAC_FLAG);
					return new HMAC(hProvider);
				}
				if (oid == "1.2.840.113549.2.7") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "SHA1", BCRYPT_ALG_HANDLE_HMAC_FLAG);
					return new HMAC(hProvider);
				}
				if (oid == "1.2.840.113549.2.9") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "SHA256", BCRYPT_ALG_HANDLE_HMAC_FLAG);
					return new HMAC(hProvider);
				}
				if (oid == "1.2.840.113549.2.10") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "SHA384", BCRYPT_ALG_HANDLE_HMAC_FLAG);
					return new HMAC(hProvider);
				}
				if (oid == "1.2.840.113549.2.11") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "SHA512", BCRYPT_ALG_HANDLE_HMAC_FLAG);
					return new HMAC(hProvider);
				}
			}
			if (type == typeof(ICipher))
			{
				// Проверить идентификатор алгоритма
				if (oid == "1.3.14.3.2.6") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "DES");
					// ECB branches read no parameters, because there is no IV. Like CBC, they use
					// PKCS7 padding, so the ciphertext length is always rounded up to a whole
					// number of blocks.
					return new CAPI.CNG.BlockCipher(new BlockEngineDES(hProvider), CipherMode.ECB, PaddingMode.PKCS7);
				}
				else if (oid == "1.3.14.3.2.7") {

					// For CBC, the whole parameters field is decoded as an OCTET STRING, and its
					// bytes are passed to the cipher as the IV.
					OctetString iv = new OctetString(parameters.Parameters);

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "DES");
					return new CAPI.CNG.BlockCipher(new BlockEngineDES(hProvider), CipherMode.CBC, PaddingMode.PKCS7, iv.Value);
				}
				else if (oid == "1.3.14.3.2.9") {

					// For CFB, the parameters are decoded as an FBParameter, and only its IV is
					// used. Padding is None, so no padding block is added.
					ASN1.ANSI.FBParameter p = new ASN1.ANSI.FBParameter(parameters.Parameters);

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "DES");
					return new CAPI.CNG.BlockCipher(new BlockEngineDES(hProvider), CipherMode.CFB, PaddingMode.None, p.IV.Value);
				}
				if (oid == "1.3.14.3.2.17") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "3DES");
					return new CAPI.CNG.BlockCipher(new BlockEngineTDES(hProvider), CipherMode.ECB, PaddingMode.PKCS7);
				}
				else if (oid == "1.2.840.113549.3.7") {

					OctetString iv = new OctetString(parameters.Parameters);

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "3DES");
					return new CAPI.CNG.BlockCipher(new BlockEngineTDES(hProvider), CipherMode.CBC, PaddingMode.PKCS7, iv.Value);
				}
				if (oid == "2.16.840.1.101.3.4.1.1") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "AES");
					// The three AES groups differ only in the second BlockEngineAES argument: 16,
					// 24 or 32 bytes. Within each group, the ECB, CBC and CFB branches follow the
					// same pattern as DES.
					return new CAPI.CNG.BlockCipher(new BlockEngineAES(hProvider, 16), CipherMode.ECB, PaddingMode.PKCS7);
				}
				else if (oid == "2.16.840.1.101.3.4.1.2") {

					OctetString iv = new OctetString(parameters.Parameters);

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "AES");
					return new CAPI.CNG.BlockCipher(new BlockEngineAES(hProvider, 16), CipherMode.CBC, PaddingMode.PKCS7, iv.Value);
				}
				else if (oid == "2.16.840.1.101.3.4.1.4") {

					ASN1.ANSI.FBParameter p = new ASN1.ANSI.FBParameter(parameters.Parameters);

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "AES");
					return new CAPI.CNG.BlockCipher(new BlockEngineAES(hProvider, 16), CipherMode.CFB, PaddingMode.None, p.IV.Value);
				}
				if (oid == "2.16.840.1.101.3.4.1.21") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "AES");
					return new CAPI.CNG.BlockCipher(new BlockEngineAES(hProvider, 24), CipherMode.ECB, PaddingMode.PKCS7);
				}
				else if (oid == "2.16.840.1.101.3.4.1.22") {

					OctetString iv = new OctetString(parameters.Parameters);

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "AES");
					return new CAPI.CNG.BlockCipher(new BlockEngineAES(hProvider, 24), CipherMode.CBC, PaddingMode.PKCS7, iv.Value);
				}
				else if (oid == "2.16.840.1.101.3.4.1.24") {

					ASN1.ANSI.FBParameter p = new ASN1.ANSI.FBParameter(parameters.Parameters);

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "AES");
					return new CAPI.CNG.BlockCipher(new BlockEngineAES(hProvider, 24), CipherMode.CFB, PaddingMode.None, p.IV.Value);
				}
				if (oid == "2.16.840.1.101.3.4.1.41") {
 
					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "AES");
					return new CAPI.CNG.BlockCipher(new BlockEngineAES(hProvider, 32), CipherMode.ECB, PaddingMode.PKCS7);
				}
				else if (oid == "2.16.840.1.101.3.4.1.42") {

					OctetString iv = new OctetString(parameters.Parameters);

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "AES");
					return new CAPI.CNG.BlockCipher(new BlockEngineAES(hProvider, 32), CipherMode.CBC, PaddingMode.PKCS7, iv.Value);
				}
				else if (oid == "2.16.840.1.101.3.4.1.44") {

					ASN1.ANSI.FBParameter p = new ASN1.ANSI.FBParameter(parameters.Parameters);

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "AES");
					return new CAPI.CNG.BlockCipher(new BlockEngineAES(hProvider, 32), CipherMode.CFB, PaddingMode.None, p.IV.Value);
				}
				else if (oid == "1.2.840.113549.3.2") {

			        //  RC2-CBC-Parameter ::= SEQUENCE {
					//	   rc2ParameterVersion INTEGER OPTIONAL,
					//	   iv OCTET STRING (SIZE(8))
					// }

					ASN1.ANSI.RSA.RC2CBCParameter p = new ASN1.ANSI.RSA.RC2CBCParameter(parameters.Parameters);
            
					// CNG takes the RC2 effective key length in bytes, so the bit count from the
					// parameters must be a whole number of bytes. For example, 128 bits gives 16
					// bytes, while 41 bits throws NotSupportedException.
					if ((p.KeyBits % 8) != 0) throw new NotSupportedException();

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RC2");
					// RC2 is offered only in CBC mode with PKCS7 padding, and the IV comes from
					// the same RC2CBCParameter structure that supplied the key length.
					return new CAPI.CNG.BlockCipher(new BlockEngineRC2(hProvider, p.KeyBits / 8), CipherMode.CBC, PaddingMode.PKCS7, p.IV.Value);
				}
			}
			if (type == typeof(IAsymmetricEncryption))
			{
				// Проверить идентификатор алгоритма
				if (oid == "1.2.840.113549.1.1.1") {
		
					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					// The plain RSA key identifier maps to RSA.BEncryption, which takes no
					// parameters. OAEP, in the next branch, needs its parameters decoded first.
					return new RSA.BEncryption(hProvider);
				}
				else if (oid == "1.2.840.113549.1.1.7") {

					// RSAES-OAEP-params ::= SEQUENCE {
					//   hashAlgorithm          [0] OAEP-PSSDigestAlgorithm DEFAULT sha1,
					//   maskGenAlgorithm       [1] PKCS1-MGFAlgorithm      DEFAULT mgf1SHA1,
					//   pSourceAlgorithm       [2] PKCS1-PSourceAlgorithm  DEFAULT pSpecifiedEmpty
					// }

					RSAESOAEPParams p = new RSAESOAEPParams(parameters.Parameters);
					// Only the MGF1 mask generation identifier is accepted, and any other mask
					// function throws NotSupportedException. If the field is omitted, the decoded
					// structure supplies the default noted above.
					if (p.MaskGenAlgorithm.Algorithm.Value != "1.2.840.113549.1.1.8") throw new NotSupportedException();

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					// The OAEP hash is passed as a bare OID string, and the label as raw bytes
					// taken from the pSourceAlgorithm field.
					return new RSA.BEncryptionOAEP(hProvider, p.HashAlgorithm.Algorithm.Value, p.Label.Value);
				}
			}
			if (type == typeof(IAsymmetricDecryption))

			{
				// Проверить идентификатор алгоритма
				if (oid == "1.2.840.113549.1.1.1") {

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					// The decryption branches mirror the encryption branches identifier for
					// identifier, so a parameter set accepted for encryption is accepted the same
					// way for decryption.
					return new RSA.BDecryption(hProvider);
				}
				if (oid == "1.2.840.113549.1.1.7") {

					// RSAES-OAEP-params ::= SEQUENCE {
					//   hashAlgorithm          [0] OAEP-PSSDigestAlgorithm DEFAULT sha1,
					//   maskGenAlgorithm       [1] PKCS1-MGFAlgorithm      DEFAULT mgf1SHA1,
					//   pSourceAlgorithm       [2] PKCS1-PSourceAlgorithm  DEFAULT pSpecifiedEmpty
					// }

					RSAESOAEPParams p = new RSAESOAEPParams(parameters.Parameters);
					// This is the same MGF1 check as on the encryption side, so both directions
					// reject the same parameter sets.
					if(p.MaskGenAlgorithm.Algorithm.Value != "1.2.840.113549.1.1.8") throw new NotSupportedException();

					BProviderHandle hProvider = 
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BDecryptionOAEP(hProvider, p.HashAlgorithm.Algorithm.Value, p.Label.Value);
				}
			}
			if (type == typeof(ISignHash))
			{
				// Проверить идентификатор алгоритма
				if (oid == "1.2.840.113549.1.1.1") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					// The ISignHash and IVerifyHash branches work on a digest the caller has
					// already computed. Both branches accept only the RSA and DSA key identifiers,
					// not the combined signature identifiers.
					return new RSA.BSignHash(hProvider);
				}
				else if (oid == "1.2.840.10040.4.1") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "DSA");
					return new DSA.BSignHash(hProvider);
				}
			}
			if (type == typeof(IVerifyHash))
			{
				// Проверить идентификатор алгоритма
				if (oid == "1.2.840.113549.1.1.1") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					// Verification accepts the same two key identifiers as signing, and each uses
					// a fresh handle of its own.
					return new RSA.BVerifyHash(hProvider);
				}
				if (oid == "1.2.840.10040.4.1") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "DSA");
					return new DSA.BVerifyHash(hProvider);
				}
			}
			if (type == typeof(ISignData))
			{
				// Проверить идентификатор алгоритма
				if (oid == "1.2.840.113549.1.1.2") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					// Each RSA signature identifier fixes its hash as an AlgorithmIdentifier with
					// NULL parameters, and the factory itself is passed along with it. For
					// example, the ".11" signature OID pairs with 2.16.840.1.101.3.4.2.1, which
					// the IHash branch above turns into SHA256.
					return new RSA.BSignData(hProvider, this, new AlgorithmIdentifier("1.2.840.113549.2.2", Null.Instance));
				}
				if (oid == "1.2.840.113549.1.1.4") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BSignData(hProvider, this, new AlgorithmIdentifier("1.2.840.113549.2.5", Null.Instance));
				}
				if (oid == "1.2.840.113549.1.1.5") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BSignData(hProvider, this, new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance));
				}
				if (oid == "1.2.840.113549.1.1.11") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BSignData(hProvider, this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", Null.Instance));
				}
				if (oid == "1.2.840.113549.1.1.12") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BSignData(hProvider, this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", Null.Instance));
				}
				if (oid == "1.2.840.113549.1.1.13") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BSignData(hProvider, this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", Null.Instance));
				}
				else if (oid == "1.2.840.113549.1.1.10") {

					// RSASSA-PSS-Parameters ::= SEQUENCE {  
					//   hashAlgorithm      [0] OAEP-PSSDigestAlgorithm DEFAULT sha1,  
					//   maskGenAlgorithm   [1] PKCS1-MGFAlgorithm      DEFAULT mgf1SHA1,  
					//   saltLength         [2] INTEGER                 DEFAULT 20,  
					//   trailerField       [3] INTEGER                 DEFAULT 1  
					// }

					RSASSAPSSParams p = new RSASSAPSSParams(parameters.Parameters);

					// For PSS, only MGF1 masking and a trailer field of 1 are accepted. Any other
					// value for either field throws NotSupportedException before a handle is
					// opened.
					if (p.MaskGenAlgorithm. Algorithm.Value           != "1.2.840.113549.1.1.8") throw new NotSupportedException();
					if (p.TrailerField  .Value.IntValue               !=           1  ) throw new NotSupportedException();

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					// Unlike the fixed-hash branches, PSS passes along the decoded hash
					// AlgorithmIdentifier with its parameters, together with the salt length as an
					// int. The salt length defaults to 20 when it is omitted.
					return new RSA.BSignDataPSS(hProvider, this, 
						p.HashAlgorithm, p.SaltLength.Value.IntValue);
				}
				else if (oid == "1.2.840.10040.4.3") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "DSA");
					// Signing DSA data always uses the identifier 1.3.14.3.2.26, which the IHash
					// branch maps to SHA1. No other hash can be chosen through this identifier.
					return new DSA.BSignData(hProvider, this,
						new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance));
				}
			}
			if (type == typeof(IVerifyData))
			{
				// Проверить идентификатор алгоритма
				if (oid == "1.2.840.113549.1.1.2") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					// The IVerifyData branches repeat the ISignData mapping exactly, so a
					// signature made through one branch is checked with the same hash identifier
					// on the other.
					return new RSA.BVerifyData(hProvider, this, new AlgorithmIdentifier("1.2.840.113549.2.2", Null.Instance));
				}
				if (oid == "1.2.840.113549.1.1.4") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BVerifyData(hProvider, this, new AlgorithmIdentifier("1.2.840.113549.2.5", Null.Instance));
				}
				if (oid == "1.2.840.113549.1.1.5") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BVerifyData(hProvider, this, new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance));
				}
				if (oid == "1.2.840.113549.1.1.11") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BVerifyData(hProvider, this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", Null.Instance));
				}
				if (oid == "1.2.840.113549.1.1.12") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BVerifyData(hProvider, this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", Null.Instance));
				}
				if (oid == "1.2.840.113549.1.1.13") {
	
					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BVerifyData(hProvider, this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", Null.Instance));
				}
				else if (oid == "1.2.840.113549.1.1.10") {

					// RSASSA-PSS-Parameters ::= SEQUENCE {  
					//   hashAlgorithm      [0] OAEP-PSSDigestAlgorithm DEFAULT sha1,  
					//   maskGenAlgorithm   [1] PKCS1-MGFAlgorithm      DEFAULT mgf1SHA1,  
					//   saltLength         [2] INTEGER                 DEFAULT 20,  
					//   trailerField       [3] INTEGER                 DEFAULT 1  
					// }

					RSASSAPSSParams p = new RSASSAPSSParams(parameters.Parameters);

					// These are the same PSS restrictions as on the signing side, so verification
					// rejects exactly the parameter sets that signing would reject.
					if (p.MaskGenAlgorithm. Algorithm.Value           != "1.2.840.113549.1.1.8") throw new NotSupportedException();
					if (p.TrailerField  .    Value.IntValue           !=           1  ) throw new NotSupportedException();

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					return new RSA.BVerifyDataPSS(hProvider, this, 
						p.HashAlgorithm, p.SaltLength.Value.IntValue);
				}
				else if (oid == "1.2.840.10040.4.3") {

					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "DSA");
					// DSA data verification uses the same fixed SHA1 identifier as DSA data
					// signing.
					return new DSA.BVerifyData(hProvider, this,
						new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance));
				}
			}
			if (type == typeof(IKeyTransmit))
			{
                if (oid == "1.2.840.113549.1.1.1")
                {
					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					// Key transport is offered only for the plain RSA key identifier. It takes no
					// parameters, unlike the OAEP branches used for encryption.
					return new RSA.BKeyTransmit(hProvider);
				}
    		}
			if (type == typeof(IKeyRecieve  ))
			{
                if (oid == "1.2.840.113549.1.1.1")
                {
					BProviderHandle hProvider =
						new BProviderHandle("Microsoft Primitive Provider", "RSA");
					// Receiving mirrors the IKeyTransmit branch. Any type or identifier not
					// matched anywhere above falls through to the ANSI factory singleton.
					return new RSA.BKeyRecieve(hProvider);
 				}
			}

			// Стандартные алгоритмы
			return ANSI.Factory.Instance.CreateAlgorithm(parameters, type);
		}
	}
}
