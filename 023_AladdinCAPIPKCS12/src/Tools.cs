/*
 * Protects the integrity of PKCS #12 PFX containers, either with a password-based MAC or with a
 * CMS signature, always producing version 3. For the password form, MacData gets the hash from the
 * factory and throws NotSupportedException when the factory has none. It then lets the culture
 * build the PKCS #12 MAC from the salt and iteration count, and runs that MAC over the encoded
 * safe using the culture's password encoding. The check rebuilds the MAC from the hash, salt and
 * iterations stored in the container, and throws AuthenticationException when the result differs
 * from the stored digest. The signed form signs the encoded safe through CMS.SignData, then
 * rebuilds the SignedData and wraps it as content type 1.2.840.113549.1.7.2 with no MacData.
 */
using System;
using System.Collections.Generic;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS12;

namespace Aladdin.CAPI.PKCS12
{
    ///////////////////////////////////////////////////////////////////////////
    // Защита целостности контейнеров PKCS12 (RFC 7292)
    ///////////////////////////////////////////////////////////////////////////
    public static class Tools
    {
        // Создать контейнер с имитовставкой на пароле
        public static PFX CreateAuthenticatedContainer(IFactory factory, ICulture culture, 
            AuthenticatedSafe authenticatedSafe, AlgorithmIdentifier hashParameters, 
            byte[] salt, int iterations, string password)
        {
            // закодировать защищаемые данные
            byte[] data = authenticatedSafe.Encoded; 

            // вычислить имитовставку
            byte[] mac = MacData(factory, culture, hashParameters, salt, iterations, password, data); 

            // закодировать имитовставку
            MacData macData = new MacData(new DigestInfo(hashParameters, new OctetString(mac)), 
                new OctetString(salt), new Integer(iterations)
            ); 
            // закодировать контейнер
            return new PFX(new Integer(3), 
                new ContentInfo("1.2.840.113549.1.7.1", new OctetString(data)), macData
            );
        }
        // Проверить имитовставку контейнера
        public static void CheckAuthenticatedContainer(
            IFactory factory, ICulture culture, PFX content, string password)
        {
            // извлечь защищаемые данные
            byte[] data = new OctetString(content.AuthSafe.Inner).Value; MacData macData = content.MacData;

            // вычислить имитовставку
            byte[] mac = MacData(factory, culture, macData.Mac.DigestAlgorithm, 
                macData.MacSalt.Value, macData.Iterations.IntValue, password, data
            ); 
            // проверить имитовставку
            if (!CAPI.Tools.ArrayEquals(mac, macData.Mac.Digest.Value)) throw new AuthenticationException();
        }
        // Создать подписанный контейнер
        public static PFX CreateSignedContainer(IFactory factory, Integer version, 
            AuthenticatedSafe authenticatedSafe, IRand rand, IPrivateKey privateKey, 
            Certificate certificate, AlgorithmIdentifier digestParameters, 
            AlgorithmIdentifier signParameters, Attributes signedAttributes, 
            Attributes unsignedAttributes, CertificateSet certificates, RevocationInfoChoices crls)
        {
            // подписать защищаемые данные
            SignedData signedData = CMS.SignData(factory, rand, privateKey, certificate, 
                digestParameters, signParameters, "1.2.840.113549.1.7.1", 
                authenticatedSafe.Encoded, signedAttributes, unsignedAttributes
            ); 
            // сохранить версию, сертификаты и списки отзыва исходного контейнера
            List<IEncodable> fields = new List<IEncodable>(); 
            // Fields are appended in SignedData order: the caller's version, the digest algorithms
            // and the encapsulated content first, then the optional [0] certificates and [1] CRLs,
            // and the signer infos last. The rebuilt sequence is decoded again into a new
            // SignedData.
            fields.Add(version); fields.Add(signedData.DigestAlgorithms); 
            fields.Add(signedData.EncapContentInfo); 

            // указать сертификаты
            IEncodable certs = (certificates != null) ? certificates : signedData.Certificates; 
            // Certificates passed in take precedence over the signer's own. The chosen set's
            // content is re-tagged as implicit [0] constructed, and the field is left out when
            // neither set exists; CRLs come only from the crls argument.
            if (certs != null) fields.Add(Encodable.Encode(Tag.Context(0), PC.Constructed, certs.Content)); 

            // указать списки отзыва
            if (crls != null) fields.Add(Encodable.Encode(Tag.Context(1), PC.Constructed, crls.Content)); 

            // закодировать подписанные данные
            fields.Add(signedData.SignerInfos); signedData = new SignedData(
                Encodable.Decode(new Sequence(ImplicitCreator.Factory, fields.ToArray()).Encoded)
            );
            // закодировать контейнер
            return new PFX(new Integer(3), new ContentInfo("1.2.840.113549.1.7.2", signedData), null);
        }
        // Вычислить имитовставку PKCS12
        private static byte[] MacData(IFactory factory, ICulture culture, 
            AlgorithmIdentifier hashParameters, byte[] salt, int iterations, string password, byte[] data)
        {
            // создать алгоритм хэширования
            IHash hash = (IHash)((IAlgorithms)factory).CreateAlgorithm(hashParameters, typeof(IHash)); 

            // проверить наличие алгоритма
            if (hash == null) throw new NotSupportedException(); 

            // создать алгоритм имитовставки
            IMac mac = culture.GetPBMACPKCS12(hash, salt, iterations); 

            // вычислить имитовставку
            return Crypto.MacData(mac, culture.EncodePassword(password), data, 0, data.Length); 
        }
    }
}
