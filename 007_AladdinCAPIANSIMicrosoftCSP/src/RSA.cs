/*
 * Exposes a CryptoAPI RSA provider through the library's factory interfaces: CreateAlgorithm maps
 * a requested interface type plus an algorithm OID to a hash, HMAC, RSA encryption, signature or
 * key-transport object bound to this provider or its context handle. The key-related calls
 * (CreateGenerator, CreateGeneratorRSA, GetPrivateKey) recognise only the RSA key OID
 * 1.2.840.113549.1.1.1, the single value reported by Keys. ProviderAES reuses all of this and
 * changes only the provider type passed at construction and the reported name. Most unmatched
 * requests return null; GetPrivateKey instead defers to the base class.
 */
#region Using Directives

using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.Math;
using Aladdin.CAPI.CSP;

#endregion
namespace Aladdin.CAPI.ANSI.Microsoft.CSP
{
    #region ProviderRSA

    /// <summary>
    /// The PKCS #1 sign-data and verify-data branches pair RSA with a hash AlgorithmIdentifier
    /// whose parameters are Null.Instance, and those hash OIDs are the same ones CreateAlgorithm
    /// maps to IHash objects.
    /// </summary>
    public class ProviderRSA : Provider, IProviderRSA
    {
        #region Construction
        
        /// <summary>
        /// The type and name go unchanged to the base Provider; ProviderAES calls this with type 24
        /// and a null name and supplies its name through the Name override.
        /// </summary>
        public ProviderRSA(IFactory factory, UInt32 type, string name)
            
            : base(factory, type, name) {}
 
        #endregion
        #region Properties

        /// <summary>
        /// Reports the key algorithm OIDs this provider handles; a new one-element array is built
        /// on every read, so a caller that modifies the result does not change what later reads
        /// return.
        /// </summary>
        public override string[] Keys
        {
            // This is the same RSA key OID that CreateGenerator, CreateAlgorithm and GetPrivateKey
            // compare against, so adding a key type means changing all of them together.
            get { return new string[] { "1.2.840.113549.1.1.1" }; }
        }
        
        #endregion
        #region Algorithms (Key Factory IKeyFactory)

        /// <summary>
        /// Only the RSA OID yields a generator, built around the caller's own key factory; any
        /// other OID returns null. keyFactory must not be null, because its Oid is read before
        /// anything else.
        /// </summary>
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
        {    
            // создать генератор ключей
            if (keyFactory.Oid == "1.2.840.113549.1.1.1") 
                return new RSA.KeyPairGenerator(this, keyFactory);
            
            // алгоритм не найден
            return null;
        }
        
        /// <summary>
        /// Unlike CreateGenerator, this builds its own ANSI.RSA.KeyFactory rather than taking one
        /// from the caller, and passes the requested key size in bits to the three-argument
        /// generator constructor without checking its range here.
        /// </summary>
        public virtual IKeyPairGenerator CreateGeneratorRSA(int bits)
        {
            return new RSA.KeyPairGenerator(this, new ANSI.RSA.KeyFactory(), bits);
        }

        #endregion
        #region Algorithms (Factory IFactory)

        /// <summary>
        /// Checks (type, OID) pairs from top to bottom and returns the first match, comparing type
        /// by exact equality, so a derived interface type never matches. Each call builds a new
        /// object: hashes and HMACs on this.Handle.Context, RSA operations on this provider. For
        /// example, IMac with 1.2.840.113549.2.9 gives an HMAC over a new SHA256, and both
        /// 1.3.6.1.5.5.8.1.2 and 1.2.840.113549.2.7 give an HMAC over SHA1. OAEP requests throw
        /// NotSupportedException unless the parameter sequence is empty, and then pass 0x40 instead
        /// of 0. Unmatched pairs return null.
        /// </summary>
        public override IAlgorithm CreateAlgorithm(

            AlgorithmIdentifier parameters, Type type, params object[] context)

        {
            // определить идентификатор алгоритма
            string oid = parameters.Algorithm.Value;

            //////////////////////////
            // алгоритмы хэширования //
            //////////////////////////

            // алгоритм MD2
            if (type == typeof(IHash) && oid == "1.2.840.113549.2.2")
                return new MD2(this.Handle.Context);

            // алгоритм MD5
            if (type == typeof(IHash) && oid == "1.2.840.113549.2.5")
                return new MD5(this.Handle.Context);

            // алгоритм SHA1
            if (type == typeof(IHash) && oid == "1.3.14.3.2.26")
                return new SHA1(this.Handle.Context);

            // алгоритм SHA256
            if (type == typeof(IHash) && oid == "2.16.840.1.101.3.4.2.1")
                return new SHA256(this.Handle.Context);

            // алгоритм SHA384
            if (type == typeof(IHash) && oid == "2.16.840.1.101.3.4.2.2")
                return new SHA384(this.Handle.Context);

            // алгоритм SHA512
            if (type == typeof(IHash) && oid == "2.16.840.1.101.3.4.2.3")
                return new SHA512(this.Handle.Context);

            /////////////////////////////
            // алгоритмы имитозащиты    //
            /////////////////////////////

            // алгоритм HMAC-MD5
            if (type == typeof(IMac) && oid == "1.3.6.1.5.5.8.1.1")
                return new CAPI.HMAC(new MD5(this.Handle.Context));

            // алгоритм HMAC-SHA1
            if (type == typeof(IMac) && oid == "1.3.6.1.5.5.8.1.2")
                return new CAPI.HMAC(new SHA1(this.Handle.Context));

            // алгоритм HMAC-SHA1
            if (type == typeof(IMac) && oid == "1.2.840.113549.2.7")
                return new CAPI.HMAC(new SHA1(this.Handle.Context));

            // алгоритм HMAC-SHA256
            if (type == typeof(IMac) && oid == "1.2.840.113549.2.9") 
                return new CAPI.HMAC(new SHA256(this.Handle.Context));

            // алгоритм HMAC-SHA384
            if (type == typeof(IMac) && oid == "1.2.840.113549.2.10") 
                return new CAPI.HMAC(new SHA384(this.Handle.Context));

            // алгоритм HMAC-SHA512
            if (type == typeof(IMac) && oid == "1.2.840.113549.2.11") 
                return new CAPI.HMAC(new SHA512(this.Handle.Context));

            //////////////////////////////////////////
            // алгоритм асимметричного шифрования    //
            //////////////////////////////////////////

            // алгоритм RSA
            if (type == typeof(IAsymmetricEncryption) && oid == "1.2.840.113549.1.1.1")
                return new RSA.Encryption(this, 0);

            // алгоритм RSAES-OAEP
            if (type == typeof(IAsymmetricEncryption) && oid == "1.2.840.113549.1.1.7")
            {
                // проверить параметры алгоритма
                if (new Sequence(parameters.Parameters).Length != 0) throw new NotSupportedException();

                // вернуть алгоритм (CRYPT_OAEP)
                return new RSA.Encryption(this, 0x00000040);
            }

            ////////////////////////////////////////////
            // алгоритм асимметричного дешифрования    //
            ////////////////////////////////////////////

            // алгоритм RSA
            if (type == typeof(IAsymmetricDecryption) && oid == "1.2.840.113549.1.1.1")
                return new RSA.Decryption(this, 0);

            // алгоритм RSAES-OAEP
            if (type == typeof(IAsymmetricDecryption) && oid == "1.2.840.113549.1.1.7")
            {
                // проверить параметры алгоритма
                if (new Sequence(parameters.Parameters).Length != 0) throw new NotSupportedException();

                // вернуть алгоритм (CRYPT_OAEP)
                return new RSA.Decryption(this, 0x00000040);
            }

            //////////////////////////////////////////
            // алгоритм вычисления цифровой подписи //
            //////////////////////////////////////////

            // алгоритм RSA
            if (type == typeof(ISignHash) && oid == "1.2.840.113549.1.1.1")
                return new RSA.SignHash(this);

            ////////////////////////////////////////////
            // алгоритм проверки цифровой подписи     //
            ////////////////////////////////////////////

            // алгоритм RSA
            if (type == typeof(IVerifyHash) && oid == "1.2.840.113549.1.1.1")
                return new RSA.VerifyHash(this);

            //////////////////////////
            // стандарт PKCS #1     //
            //////////////////////////

            // алгоритм RSA с MD2
            if (type == typeof(ISignData) && oid == "1.2.840.113549.1.1.2")
                return new RSA.SignData(this,

                    new AlgorithmIdentifier("1.2.840.113549.2.2", Null.Instance));

            // алгоритм RSA с MD5
            if (type == typeof(ISignData) && oid == "1.2.840.113549.1.1.4")
                return new RSA.SignData(this,

                    new AlgorithmIdentifier("1.2.840.113549.2.5", Null.Instance));

            // алгоритм RSA с SHA1
            if (type == typeof(ISignData) && oid == "1.2.840.113549.1.1.5")
                return new RSA.SignData(this,

                    new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance));

            // алгоритм RSA с SHA256
            if (type == typeof(ISignData) && oid == "1.2.840.113549.1.1.11")
                return new RSA.SignData(this,
                    
                    new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", Null.Instance));

            // алгоритм RSA с SHA384
            if (type == typeof(ISignData) && oid == "1.2.840.113549.1.1.12")
                return new RSA.SignData(this,
                    
                    new AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", Null.Instance));

            // алгоритм RSA с SHA512
            if (type == typeof(ISignData) && oid == "1.2.840.113549.1.1.13") 
                return new RSA.SignData(this,
                    
                    new AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", Null.Instance));
			
            /////////////////////////////////
            // стандарт PKCS #1            //
            /////////////////////////////////

			// проверить цифровую подпись с MD2
			if (type == typeof(IVerifyData) && oid == "1.2.840.113549.1.1.2")
			   return new RSA.VerifyData(this, 
				   new AlgorithmIdentifier("1.2.840.113549.2.2", Null.Instance));
			
			// проверить цифровую подпись с MD5
			if (type == typeof(IVerifyData) && oid == "1.2.840.113549.1.1.4")
			   return new RSA.VerifyData(this, 
				   new AlgorithmIdentifier("1.2.840.113549.2.5", Null.Instance));
			
			// проверить цифровую подпись с SHA1
			if (type == typeof(IVerifyData) && oid == "1.2.840.113549.1.1.5")
				return new RSA.VerifyData(this,
					new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance));

			// проверить цифровую подпись с SHA256
			if (type == typeof(IVerifyData) && oid == "1.2.840.113549.1.1.11")
				return new RSA.VerifyData(this,
					new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", Null.Instance));

			// проверить цифровую подпись с SHA384
			if (type == typeof(IVerifyData) && oid == "1.2.840.113549.1.1.12")
				return new RSA.VerifyData(this,
					new AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", Null.Instance));

			// проверить цифровую подпись с SHA512
			if (type == typeof(IVerifyData) && oid == "1.2.840.113549.1.1.13") 
				return new RSA.VerifyData(this,
					new AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", Null.Instance));

            ///////////////////////////////////
            // передача ключей по протоколу  //
            ///////////////////////////////////

            // передача ключей по протоколу RSA
            if (type == typeof(IKeyTransmit) && oid == "1.2.840.113549.1.1.1")
                return new RSA.KeyTransmit(this);
              
            ///////////////////////////////////
            // прием ключей по протоколу     //
            ///////////////////////////////////
                  
            // прием ключей по протоколу RSA
            if (type == typeof(IKeyRecieve) && oid == "1.2.840.113549.1.1.1")
                return new RSA.KeyRecieve(this);

            // алгоритм не найден            
            return null;
        }

        #endregion     
        #region Keys (Key Factory IKeyFactory)
	
		/// <summary>
		/// For an RSA key, a non-null container makes the private key belong to that container;
		/// with a null container the key is attached to this provider directly. hKeyPair and
		/// keyType are passed through unchanged in both cases. Any other key OID goes to the base
		/// implementation, so this override adds RSA handling without replacing the base behaviour
		/// for other key types.
		/// </summary>
		public override IPrivateKey GetPrivateKey(
	
			IKeyFactory keyFactory, CAPI.CSP.Container container, KeyHandle hKeyPair, uint keyType)
		{
			// проверить тип ключа
            if (keyFactory.Oid == "1.2.840.113549.1.1.1")
            {
			    // проверить наличие контейнера
			    if (container != null)
			    {
				    // вернуть личный ключ
				    return new RSA.PrivateKey(container, keyFactory, hKeyPair, keyType); 
			    }

			    // вернуть личный ключ
			    return new RSA.PrivateKey(this, keyFactory, hKeyPair, keyType); 
            }
			// вызвать базовую функцию
			return base.GetPrivateKey(keyFactory, container, hKeyPair, keyType);
		}
		
		#endregion
   }

    #endregion
    #region ProviderAES
    
    /// <summary>
    /// Inherits every RSA algorithm mapping and key method unchanged; it differs from ProviderRSA
    /// only in the fixed provider type given to the base constructor and in the name it reports.
    /// </summary>
    public class ProviderAES : ProviderRSA
    {
        #region Construction

        // тип провайдера PROV_RSA_AES
        public ProviderAES(IFactory factory) : base(factory, 24, null) {}
        
        #endregion
        #region Properties

        /// <summary>
        /// Returns a fixed string whatever the constructor passes, which matters here because the
        /// constructor hands null to the base class as the name.
        /// </summary>
        public override string Name
        {
            get { return "Microsoft Enhanced RSA and AES Cryptographic Provider"; }
        }

        #endregion
    }

    #endregion
}
