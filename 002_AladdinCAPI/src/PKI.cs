/*
 * Converts between CAPI keys and certificates and their ASN.1 forms. Distinguished names are
 * parsed by .NET's X500DistinguishedName, and its DER bytes are decoded. Keys are wrapped in
 * SubjectPublicKeyInfo or PrivateKeyInfo using the key factory's OID, parameters and encoder; they
 * are decoded by looking up a factory from the algorithm identifier, which returns null when none
 * matches. Certificates and requests are assembled by hand: AddKeyUsage rewrites the extensions,
 * EncodeSequence builds the to-be-signed bytes, Sign signs exactly those bytes, and the result is
 * wrapped with the algorithm identifier and a signature bit string.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKCS.PKCS10;

namespace Aladdin.CAPI
{
    ///////////////////////////////////////////////////////////////////////////
    // Кодирование ключей, имен, сертификатов и запросов на сертификат (X.509, PKCS#8, PKCS#10)
    ///////////////////////////////////////////////////////////////////////////
    public static class PKI
    {
        // закодировать отличительное имя (например, "CN=Test, O=Org")
        public static IEncodable EncodeDistinguishedName(string dn)
        {
            // выполнить разбор имени
            System.Security.Cryptography.X509Certificates.X500DistinguishedName name = 
                new System.Security.Cryptography.X509Certificates.X500DistinguishedName(dn);

            // раскодировать имя
            return Encodable.Decode(name.RawData);
        }
        // закодировать открытый ключ
        public static SubjectPublicKeyInfo EncodePublicKey(IPublicKey publicKey)
        {
            // получить фабрику ключей
            IKeyFactory keyFactory = publicKey.KeyFactory;

            // закодировать параметры ключа
            AlgorithmIdentifier algorithm = new AlgorithmIdentifier(
                keyFactory.Oid, keyFactory.Parameters.Encodable
            );
            // закодировать открытый ключ
            return new SubjectPublicKeyInfo(algorithm, keyFactory.EncodePublicKey(publicKey));
        }
        // раскодировать открытый ключ
        public static IPublicKey DecodePublicKey(IFactory factory, SubjectPublicKeyInfo keyInfo)
        {
            // получить фабрику ключей
            IKeyFactory keyFactory = factory.GetKeyFactory(keyInfo.Algorithm);

            // проверить наличие фабрики
            if (keyFactory == null) return null; 

            // раскодировать открытый ключ
            return keyFactory.DecodePublicKey(keyInfo.SubjectPublicKey);
        }
        // закодировать закрытый ключ
        public static PrivateKeyInfo EncodePrivateKey(IPrivateKey privateKey, Attributes attributes)
        {
            // получить фабрику ключей
            IKeyFactory keyFactory = privateKey.KeyFactory;

            // закодировать параметры ключа
            AlgorithmIdentifier algorithm = new AlgorithmIdentifier(
                keyFactory.Oid, keyFactory.Parameters.Encodable
            );
            // закодировать закрытый ключ
            return new PrivateKeyInfo(new Integer(0), algorithm, 
                keyFactory.EncodePrivateKey(privateKey), attributes
            );
        }
        // раскодировать закрытый ключ
        public static IPrivateKey DecodePrivateKey(IFactory factory, PrivateKeyInfo keyInfo)
        {
            // получить фабрику ключей
            IKeyFactory keyFactory = factory.GetKeyFactory(keyInfo.PrivateKeyAlgorithm);

            // проверить наличие фабрики
            if (keyFactory == null) return null; 

            // раскодировать закрытый ключ
            return keyFactory.DecodePrivateKey(factory, keyInfo.PrivateKey);
        }
        // создать сертификат
        public static Certificate CreateCertificate(IFactory factory, IRand rand, 
            IEncodable issuer, Math.BigInteger serial, IEncodable subject, IPublicKey publicKey, 
            KeyUsage keyUsage, DateTime notBefore, DateTime notAfter, Extensions extensions, 
            AlgorithmIdentifier signParameters, IPrivateKey signKey)
        {
            // закодировать расширения
            extensions = AddKeyUsage(extensions, keyUsage); 

            // закодировать информацию сертификата
            byte[] tbs = EncodeSequence(
                Encodable.Encode(Tag.Context(0), PC.Constructed, new Integer(2).Encoded),
                new Integer(serial), signParameters, issuer, 
                Encodable.Decode(EncodeSequence(EncodeTime(notBefore), EncodeTime(notAfter))), 
                subject, EncodePublicKey(publicKey), 
                Encodable.Encode(Tag.Context(3), PC.Constructed, extensions.Encoded)
            );
            // подписать информацию
            byte[] signature = Sign(factory, rand, signParameters, signKey, tbs); 

            // закодировать сертификат
            byte[] encoded = EncodeSequence(Encodable.Decode(tbs), 
                signParameters, new BitString(signature)
            ); 
            // вернуть сертификат
            return new Certificate(encoded, factory); 
        }
        // создать самоподписанный сертификат
        public static Certificate CreateSelfSignedCertificate(IFactory factory, IRand rand, 
            Math.BigInteger serial, IEncodable subject, IPublicKey publicKey, 
            DateTime notBefore, DateTime notAfter, KeyUsage keyUsage, Extensions extensions, 
            AlgorithmIdentifier signParameters, IPrivateKey signKey)
        {
            // создать сертификат
            return CreateCertificate(factory, rand, subject, serial, subject, publicKey, 
                keyUsage, notBefore, notAfter, extensions, signParameters, signKey
            );
        }
        // создать запрос на сертификат
        public static CertificateRequest CreateCertificationRequest(IRand rand, 
            IEncodable subject, IPublicKey publicKey, IPrivateKey privateKey, 
            KeyUsage keyUsage, Extensions extensions, AlgorithmIdentifier signParameters)
        {
            // закодировать расширения
            extensions = AddKeyUsage(extensions, keyUsage); 

            // закодировать атрибут запроса расширений (PKCS#9 extensionRequest)
            IEncodable attribute = Encodable.Decode(EncodeSequence(
                new ObjectIdentifier("1.2.840.113549.1.9.14"), 
                Encodable.Encode(Tag.Set, PC.Constructed, extensions.Encoded)
            )); 
            // закодировать информацию запроса
            byte[] info = EncodeSequence(new Integer(0), subject, EncodePublicKey(publicKey), 
                Encodable.Encode(Tag.Context(0), PC.Constructed, attribute.Encoded)
            );
            // подписать информацию
            byte[] signature = Sign(privateKey.Provider, rand, signParameters, privateKey, info); 

            // закодировать запрос
            byte[] encoded = EncodeSequence(Encodable.Decode(info), 
                signParameters, new BitString(signature)
            ); 
            // вернуть запрос
            return new CertificateRequest(encoded);
        }
        // добавить расширение использования ключа
        private static Extensions AddKeyUsage(Extensions extensions, KeyUsage keyUsage)
        {
            // создать список расширений
            System.Collections.Generic.List<Extension> list = 
                new System.Collections.Generic.List<Extension>(); 

            // скопировать расширения
            if (extensions != null) foreach (Extension extension in extensions) 
            {
                // пропустить использование ключа
                if (extension.ExtnID.Value != "2.5.29.15") list.Add(extension); 
            }
            // добавить использование ключа
            if (keyUsage != KeyUsage.none) list.Add(new Extension(
                "2.5.29.15", Aladdin.ASN1.Boolean.True, new BitFlags((long)keyUsage)
            ));
            // Returns a new Extensions built from the copied list, without modifying the caller's
            // object. Any existing key usage entry is dropped. Unless keyUsage is none, a fresh
            // one is appended with Boolean.True and the flags as BitFlags, so it always ends up
            // last. For example, [basicConstraints, keyUsage] with digitalSignature gives
            // [basicConstraints, new keyUsage], and with none gives [basicConstraints]. A null
            // input with none gives an empty list, which CreateCertificate still wraps in [3] and
            // the request puts in its extensionRequest set.
            return new Extensions(list.ToArray()); 
        }
        // закодировать время (UTCTime до 2050 года, иначе GeneralizedTime, RFC 5280)
        private static IEncodable EncodeTime(DateTime time)
        {
            // перейти к всемирному времени
            time = time.ToUniversalTime(); 

            // закодировать время
            if (time.Year < 2050) return Encodable.Encode(Tag.UTCTime, PC.Primitive, 
                System.Text.Encoding.ASCII.GetBytes(time.ToString("yyMMddHHmmss'Z'",
                    System.Globalization.CultureInfo.InvariantCulture))
            );
            // Years up to 2049 take the two-digit UTCTime form and later years the four-digit
            // GeneralizedTime form, both in UTC with a trailing Z and whole seconds. For example,
            // 2049-12-31 23:59:59 UTC becomes 491231235959Z, and 2050-01-01 00:00:00 UTC becomes
            // 20500101000000Z. InvariantCulture keeps the Gregorian calendar and ASCII digits
            // whatever the current culture. ToUniversalTime above treats a DateTime of unspecified
            // kind as local time, so UTC values need their kind set to Utc to pass through
            // unchanged.
            return Encodable.Encode(Tag.GeneralizedTime, PC.Primitive, 
                System.Text.Encoding.ASCII.GetBytes(time.ToString("yyyyMMddHHmmss'Z'",
                    System.Globalization.CultureInfo.InvariantCulture))
            );
        }
        // закодировать последовательность
        private static byte[] EncodeSequence(params IEncodable[] items)
        {
            // объединить кодировки элементов
            byte[][] encodings = new byte[items.Length][]; 
            // Encodings are concatenated in argument order under one SEQUENCE header, so callers
            // fix field order by argument order. CreateCertificate passes version [0], serial,
            // signature algorithm, issuer, validity, subject, key info and extensions [3]. The
            // request passes version 0, subject, key info and the [0] attribute set. The result is
            // raw bytes, which is why callers pass it through Encodable.Decode when it must become
            // an element of an outer sequence, as with the validity pair and the signed part. No
            // items gives an empty SEQUENCE, and a null item fails when its Encoded is read.
            for (int i = 0; i < items.Length; i++) encodings[i] = items[i].Encoded; 

            // закодировать последовательность
            return Encodable.Encode(Tag.Sequence, PC.Constructed, Tools.ArrayConcat(encodings)).Encoded; 
        }
        // подписать данные
        private static byte[] Sign(IAlgorithms factory, IRand rand, 
            AlgorithmIdentifier signParameters, IPrivateKey signKey, byte[] data)
        {
            // создать алгоритм подписи
            ISignData signAlgorithm = (ISignData)factory.CreateAlgorithm(
                signParameters, typeof(ISignData)
            ); 
            // проверить наличие алгоритма
            if (signAlgorithm == null) throw new NotSupportedException();

            // подписать данные
            return Crypto.SignData(signAlgorithm, signKey, rand, data, 0, data.Length);
        }
    }
}
