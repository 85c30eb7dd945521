/*
 * Converts RSA keys to and from their ASN.1 encodings under the PKCS#1 rsaEncryption identifier
 * with a NULL parameter. Public keys become an RSAPublicKey structure wrapped in a bit string.
 * Private keys become an RSAPrivateKey structure wrapped in an octet string. The factory acts as
 * its own parameters object, and each decoded key is built with a reference back to it.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS.PKCS1;
using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI.RSA
{
    // ---------------------------------------------------------------------
    // RSA фабрика ключей
    // ---------------------------------------------------------------------
    public class KeyFactory : IKeyFactory, IParameters
    {
        // Признак алгоритма
        public String Oid 
        { 
            // This is the PKCS#1 rsaEncryption object identifier, given as the algorithm of every
            // key this factory handles.
            get { return "1.2.840.113549.1.1.1"; } 
        }

        // Параметры алгоритма
        public IEncodable Encodable 
        { 
            // RSA keys carry no domain parameters, so an ASN.1 NULL fills the parameter field of
            // the algorithm identifier.
            get { return Null.Instance; } 
        }
        /// <summary>
        /// The factory returns itself because it also implements IParameters, so the Oid and
        /// Encodable above serve both roles.
        /// </summary>
        public IParameters Parameters 
        { 
            get { return this; } 
        }

        // Кодирование ключей
        public BitString EncodePublicKey(CAPI.IPublicKey key)
        {
            // преобразуем тип ключа
            IPublicKey publicKey = (IPublicKey)key;

            // кодируем ключ
            RSAPublicKey encodedKey = new RSAPublicKey(
                new Integer(publicKey.Modulus), new Integer(publicKey.PublicExponent)
            );

            // выполняем кодирование
            return new BitString(encodedKey.Encoded);
        }
        /// <summary>
        /// Fields follow PKCS#1 order: version 0, modulus, public exponent, private exponent, both
        /// primes, both CRT exponents and the coefficient. The trailing null leaves out the
        /// optional other-prime-info list.
        /// </summary>
        public OctetString EncodePrivateKey(CAPI.IPrivateKey key)
        {
            // преобразуем тип ключа
            IPrivateKey privateKey = (IPrivateKey)key;

            // кодируем ключ
            RSAPrivateKey encodedKey = new RSAPrivateKey(
                 new Integer(0), 
                 new Integer(privateKey.Modulus), new Integer(privateKey.PublicExponent),
                 new Integer(privateKey.PrivateExponent),
                 new Integer(privateKey.Prime1),    new Integer(privateKey.Prime2),
                 new Integer(privateKey.Exponent1), new Integer(privateKey.Exponent2),
                 new Integer(privateKey.Coefficient),
                 null
            );

            // выполняем кодирование
            return new OctetString(encodedKey.Encoded);
        }

        // Декодирование ключей
        public CAPI.IPublicKey DecodePublicKey(BitString encodedKey)
        {
            // декодируем ключ
            RSAPublicKey key = new RSAPublicKey(Aladdin.ASN1.Encodable.Decode(encodedKey.Value)); 

            // завершаем декодирование
            return new PublicKey(this, key.Modulus.Value, key.PublicExponent.Value);
        }
        /// <summary>
        /// Unlike the public key, the private key also takes the caller's factory, which is passed
        /// through to PrivateKey. The version field read from the structure is not carried into the
        /// result.
        /// </summary>
        public CAPI.IPrivateKey DecodePrivateKey(IFactory factory, OctetString encodedKey)
        {
            // декодируем ключ
            RSAPrivateKey key = new RSAPrivateKey(Aladdin.ASN1.Encodable.Decode(encodedKey.Value));

            // завершаем декодирование
            return new PrivateKey(factory, this,
                key.Modulus.Value,    key.PublicExponent.Value,
                key.PrivateExponent.Value,
                key.Prime1.Value,     key.Prime2.Value,
                key.Exponent1.Value,  key.Exponent2.Value,
                key.Coefficient.Value
            );
        }
    }
}
