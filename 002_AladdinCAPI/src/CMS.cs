using System;
using System.Collections.Generic;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS8;

namespace Aladdin.CAPI
{
    ///////////////////////////////////////////////////////////////////////////
    // Криптографические сообщения CMS (RFC 5652): EnvelopedData, EncryptedData, 
    // SignedData и шифрование закрытых ключей PKCS#8
    ///////////////////////////////////////////////////////////////////////////
    public static class CMS
    {
        #region EnvelopedData

        // зашифровать данные для получателя по его сертификату (KeyTransRecipientInfo)
        public static EnvelopedData Encrypt(IFactory factory, IRand rand, 
            Certificate certificate, AlgorithmIdentifier cipherParameters, 
            AlgorithmIdentifier transportParameters, string dataType, byte[] data, Attributes attributes)
        {
            // создать алгоритм передачи ключа
            IKeyTransmit keyTransmit = (IKeyTransmit)factory.CreateAlgorithm(
                transportParameters, typeof(IKeyTransmit)
            ); 
            // проверить наличие алгоритма
            if (keyTransmit == null) throw new NotSupportedException();

            // зашифровать данные
            IKey key; EncryptedContentInfo content = EncryptContent(
                factory, rand, cipherParameters, dataType, data, out key
            ); 
            // зашифровать ключ для получателя
            AlgorithmIdentifier keyParameters; byte[] encryptedKey = keyTransmit.Transmit(
                certificate.PublicKey, rand, key, out keyParameters
            ); 
            // закодировать информацию получателя
            KeyTransRecipientInfo recipientInfo = new KeyTransRecipientInfo(new Integer(0), 
                certificate.IssuerSerialNumber, keyParameters, new OctetString(encryptedKey)
            );
            // закодировать данные
            return EncodeEnvelopedData(attributes == null ? 0 : 2, recipientInfo, content, attributes); 
        }
        // зашифровать данные на пароле (PasswordRecipientInfo, RFC 3211)
        public static EnvelopedData Encrypt(IFactory factory, IRand rand, IKey password, 
            AlgorithmIdentifier cipherParameters, AlgorithmIdentifier deriveParameters, 
            AlgorithmIdentifier wrapParameters, string dataType, byte[] data, Attributes attributes)
        {
            // создать алгоритм шифрования ключа
            IKeyWrap keyWrap = CreateKeyWrap(factory, wrapParameters); 

            // зашифровать данные
            IKey key; EncryptedContentInfo content = EncryptContent(
                factory, rand, cipherParameters, dataType, data, out key
            ); 
            // зашифровать ключ на пароле
            byte[] encryptedKey = keyWrap.EncryptKey(rand, 
                DeriveKey(factory, deriveParameters, password, keyWrap.KeySize), key
            ); 
            // закодировать информацию получателя
            PasswordRecipientInfo recipientInfo = new PasswordRecipientInfo(new Integer(0), 
                deriveParameters, wrapParameters, new OctetString(encryptedKey)
            );
            // закодировать данные
            return EncodeEnvelopedData(3, recipientInfo, content, attributes); 
        }
        // расшифровать данные закрытым ключом получателя
        public static byte[] Decrypt(IFactory factory, IPrivateKey privateKey, 
            Certificate certificate, EnvelopedData envelopedData, out string dataType)
        {
            // найти информацию получателя
            KeyTransRecipientInfo recipientInfo = null; 
            foreach (IEncodable info in envelopedData.RecipientInfos)
            {
                // проверить тип информации
                if (!(info is KeyTransRecipientInfo)) continue;

                // проверить идентификатор получателя
                if (MatchIdentifier(((KeyTransRecipientInfo)info).Rid, certificate)) 
                { 
                    recipientInfo = (KeyTransRecipientInfo)info; break; 
                }
            }
            // проверить наличие получателя
            if (recipientInfo == null) throw new ObjectNotFoundException();

            // создать алгоритм получения ключа
            IKeyRecieve keyRecieve = (IKeyRecieve)factory.CreateAlgorithm(
                recipientInfo.KeyEncryptionAlgorithm, typeof(IKeyRecieve)
            ); 
            // проверить наличие алгоритма
            if (keyRecieve == null) throw new NotSupportedException();

            // расшифровать ключ
            IKey key = keyRecieve.Recieve(privateKey, 
                recipientInfo.KeyEncryptionAlgorithm, recipientInfo.EncryptedKey.Value
            ); 
            // расшифровать данные
            return DecryptContent(factory, key, envelopedData.EncryptedContentInfo, out dataType); 
        }
        // расшифровать данные на пароле
        public static byte[] Decrypt(IFactory factory, IKey password, 
            int recipientIndex, EnvelopedData envelopedData, out string dataType)
        {
            // получить информацию получателя
            PasswordRecipientInfo recipientInfo = 
                new PasswordRecipientInfo(envelopedData.RecipientInfos[recipientIndex]);

            // создать алгоритм шифрования ключа
            IKeyWrap keyWrap = CreateKeyWrap(factory, recipientInfo.KeyEncryptionAlgorithm); 

            // расшифровать ключ
            IKey key = keyWrap.DecryptKey(DeriveKey(factory, 
                recipientInfo.KeyDerivationAlgorithm, password, keyWrap.KeySize), 
                recipientInfo.EncryptedKey.Value
            ); 
            // расшифровать данные
            return DecryptContent(factory, key, envelopedData.EncryptedContentInfo, out dataType); 
        }
        // найти сертификат получателя
        public static int FindCertificate(Certificate[] certificates, EnvelopedData envelopedData)
        {
            // для всех получателей
            foreach (IEncodable info in envelopedData.RecipientInfos)
            {
                // проверить тип информации
                if (!(info is KeyTransRecipientInfo)) continue; 

                // найти сертификат получателя
                for (int i = 0; i < certificates.Length; i++)
                {
                    // проверить идентификатор получателя
                    if (MatchIdentifier(((KeyTransRecipientInfo)info).Rid, certificates[i])) return i; 
                }
            }
            return -1; 
        }
        #endregion

        #region EncryptedData

        // зашифровать данные на пароле по алгоритму PBE
        public static EncryptedContentInfo Encrypt(IFactory factory, 
            IKey password, AlgorithmIdentifier parameters, string dataType, byte[] data)
        {
            // зашифровать данные
            byte[] encrypted = Crypto.EncryptData(
                CreateCipher(factory, parameters), password, data, 0, data.Length
            ); 
            // закодировать данные
            return new EncryptedContentInfo(dataType, parameters, new OctetString(encrypted)); 
        }
        // расшифровать данные на пароле по алгоритму PBE
        public static byte[] Decrypt(IFactory factory, 
            IKey password, EncryptedContentInfo content, out string dataType)
        {
            // расшифровать данные
            return DecryptContent(factory, password, content, out dataType); 
        }
        #endregion

        #region PKCS#8

        // зашифровать закрытый ключ на пароле
        public static EncryptedPrivateKeyInfo EncryptPrivateKey(IFactory factory, 
            IKey password, AlgorithmIdentifier parameters, PrivateKeyInfo privateKeyInfo)
        {
            // получить кодировку ключа
            byte[] encoded = privateKeyInfo.Encoded; 

            // зашифровать ключ
            byte[] encrypted = Crypto.EncryptData(
                CreateCipher(factory, parameters), password, encoded, 0, encoded.Length
            ); 
            // закодировать ключ
            return new EncryptedPrivateKeyInfo(parameters, new OctetString(encrypted)); 
        }
        // зашифровать закрытый ключ на открытом ключе сертификата
        public static EncryptedPrivateKeyInfo EncryptPrivateKey(IFactory factory, IRand rand, 
            Certificate certificate, AlgorithmIdentifier parameters, PrivateKeyInfo privateKeyInfo)
        {
            // создать алгоритм асимметричного шифрования
            IAsymmetricEncryption encryption = (IAsymmetricEncryption)factory.CreateAlgorithm(
                parameters, typeof(IAsymmetricEncryption)
            );
            // проверить наличие алгоритма
            if (encryption == null) throw new NotSupportedException();

            // зашифровать ключ
            byte[] encrypted = encryption.Encrypt(certificate.PublicKey, rand, privateKeyInfo.Encoded); 

            // закодировать ключ
            return new EncryptedPrivateKeyInfo(parameters, new OctetString(encrypted)); 
        }
        // расшифровать закрытый ключ на пароле
        public static PrivateKeyInfo DecryptPrivateKey(IFactory factory, 
            IKey password, EncryptedPrivateKeyInfo encryptedPrivateKeyInfo)
        {
            // получить зашифрованный ключ
            byte[] encrypted = encryptedPrivateKeyInfo.EncryptedData.Value; 

            // расшифровать ключ
            byte[] encoded = Crypto.DecryptData(CreateCipher(factory, 
                encryptedPrivateKeyInfo.EncryptionAlgorithm), password, encrypted, 0, encrypted.Length
            ); 
            // раскодировать ключ
            return new PrivateKeyInfo(Encodable.Decode(encoded)); 
        }
        // расшифровать закрытый ключ на закрытом ключе получателя
        public static PrivateKeyInfo DecryptPrivateKey(
            IPrivateKey privateKey, EncryptedPrivateKeyInfo encryptedPrivateKeyInfo)
        {
            // создать алгоритм асимметричного расшифрования
            IAsymmetricDecryption decryption = (IAsymmetricDecryption)privateKey.Provider.CreateAlgorithm(
                encryptedPrivateKeyInfo.EncryptionAlgorithm, typeof(IAsymmetricDecryption)
            );
            // проверить наличие алгоритма
            if (decryption == null) throw new NotSupportedException();

            // расшифровать ключ
            byte[] encoded = decryption.Decrypt(privateKey, encryptedPrivateKeyInfo.EncryptedData.Value); 

            // раскодировать ключ
            return new PrivateKeyInfo(Encodable.Decode(encoded)); 
        }
        #endregion

        #region SignedData

        // подписать данные
        public static SignedData SignData(IFactory factory, IRand rand, 
            IPrivateKey privateKey, Certificate certificate, AlgorithmIdentifier hashParameters, 
            AlgorithmIdentifier signParameters, string dataType, byte[] data, 
            Attributes signedAttributes, Attributes unsignedAttributes)
        {
            // создать алгоритм подписи
            ISignData signAlgorithm = (ISignData)factory.CreateAlgorithm(
                signParameters, typeof(ISignData)
            ); 
            // алгоритм подписи хэш-значения (как его называют SignHashParameters вызывающих)
            ISignHash signHash = (signAlgorithm != null) ? null : (ISignHash)factory.CreateAlgorithm(
                signParameters, typeof(ISignHash)
            ); 
            // проверить наличие алгоритма
            if (signAlgorithm == null && signHash == null) throw new NotSupportedException();

            // подписываемые атрибуты (при наличии дополняются типом и хэш-значением данных)
            byte[] signedAttrs = null; if (signedAttributes != null)
            {
                // вычислить хэш-значение данных
                byte[] hash = Crypto.HashData(CreateHash(factory, hashParameters), data, 0, data.Length); 

                // закодировать атрибуты
                signedAttrs = EncodeSignedAttributes(signedAttributes, dataType, hash); 
            }
            // определить подписываемые данные
            byte[] tbs = (signedAttrs != null) ? signedAttrs : data; 

            // подписать данные
            byte[] signature = (signAlgorithm != null) ? Crypto.SignData(signAlgorithm, privateKey, rand, tbs, 0, tbs.Length) : 
                signHash.Sign(privateKey, rand, hashParameters, Crypto.HashData(CreateHash(factory, hashParameters), tbs, 0, tbs.Length)); 

            // закодировать информацию подписывающего
            List<IEncodable> signerInfo = new List<IEncodable>(); 
            signerInfo.Add(new Integer(1)); signerInfo.Add(certificate.IssuerSerialNumber); 
            signerInfo.Add(hashParameters); 

            // закодировать подписываемые атрибуты
            if (signedAttrs != null) signerInfo.Add(Encodable.Encode(
                Tag.Context(0), PC.Constructed, Encodable.Decode(signedAttrs).Content
            )); 
            signerInfo.Add(signParameters); signerInfo.Add(new OctetString(signature)); 

            // закодировать неподписываемые атрибуты
            if (unsignedAttributes != null) signerInfo.Add(Encodable.Encode(
                Tag.Context(1), PC.Constructed, unsignedAttributes.Content
            )); 
            // закодировать данные
            IEncodable encoded = Encodable.Decode(EncodeSequence(
                new Integer(1), EncodeSet(hashParameters), 
                new EncapsulatedContentInfo(dataType, new OctetString(data)), 
                Encodable.Encode(Tag.Context(0), PC.Constructed, certificate.Encoded), 
                EncodeSet(Encodable.Decode(EncodeSequence(signerInfo.ToArray())))
            )); 
            return new SignedData(encoded); 
        }
        // проверить подпись данных (при неверной подписи выбрасывается исключение)
        public static void VerifySign(IFactory factory, Certificate certificate, SignedData signedData)
        {
            // найти информацию подписывающего
            IEncodable signerInfo = null; foreach (IEncodable info in signedData.SignerInfos)
            {
                // проверить идентификатор подписывающего
                if (MatchIdentifier(new Sequence(Encodable.Decode(info.Encoded))[1], certificate)) { signerInfo = info; break; }
            }
            // проверить наличие подписывающего
            if (signerInfo == null) throw new ObjectNotFoundException();

            // извлечь поля информации подписывающего
            Sequence signer = new Sequence(Encodable.Decode(signerInfo.Encoded)); int index = 3; 

            // извлечь алгоритм хэширования
            AlgorithmIdentifier hashParameters = new AlgorithmIdentifier(signer[2]); 

            // извлечь подписываемые атрибуты
            IEncodable signedAttrs = null; if (signer[3].Tag == Tag.Context(0)) signedAttrs = signer[index++]; 

            // извлечь алгоритм и значение подписи
            AlgorithmIdentifier signParameters = new AlgorithmIdentifier(signer[index++]); 
            byte[] signature = new OctetString(signer[index]).Value; 

            // получить подписанные данные
            OctetString content = signedData.EncapContentInfo.EContent; 
            byte[] data = (content != null) ? content.Value : new byte[0]; 

            // определить подписываемые данные
            byte[] tbs = data; if (signedAttrs != null)
            {
                // вычислить хэш-значение данных
                byte[] hash = Crypto.HashData(CreateHash(factory, hashParameters), data, 0, data.Length); 

                // найти атрибут хэш-значения
                byte[] messageDigest = FindMessageDigest(signedAttrs); 

                // проверить хэш-значение
                if (messageDigest == null || !Tools.ArrayEquals(hash, messageDigest)) 
                    throw new InvalidSignatureException();

                // подписывается кодировка SET OF Attribute
                tbs = Encodable.Encode(Tag.Set, PC.Constructed, signedAttrs.Content).Encoded; 
            }
            // создать алгоритм проверки подписи
            IVerifyData verifyAlgorithm = (IVerifyData)factory.CreateAlgorithm(
                signParameters, typeof(IVerifyData)
            ); 
            // алгоритм проверки подписи хэш-значения
            IVerifyHash verifyHash = (verifyAlgorithm != null) ? null : (IVerifyHash)factory.CreateAlgorithm(
                signParameters, typeof(IVerifyHash)
            ); 
            // проверить наличие алгоритма
            if (verifyAlgorithm == null && verifyHash == null) throw new NotSupportedException();

            // проверить подпись
            if (!((verifyAlgorithm != null) ? Crypto.VerifyData(verifyAlgorithm, certificate.PublicKey, tbs, 0, tbs.Length, signature) : 
                verifyHash.Verify(certificate.PublicKey, hashParameters, Crypto.HashData(CreateHash(factory, hashParameters), tbs, 0, tbs.Length), signature)))
            {
                // при ошибке выбросить исключение
                throw new InvalidSignatureException();
            }
        }
        // найти сертификат подписывающего
        public static int FindCertificate(Certificate[] certificates, SignedData signedData)
        {
            // для всех подписывающих
            foreach (IEncodable info in signedData.SignerInfos)
            {
                // найти сертификат подписывающего
                for (int i = 0; i < certificates.Length; i++)
                {
                    // проверить идентификатор подписывающего
                    if (MatchIdentifier(new Sequence(Encodable.Decode(info.Encoded))[1], certificates[i])) return i; 
                }
            }
            return -1; 
        }
        #endregion

        #region Helpers

        // создать алгоритм шифрования
        private static ICipher CreateCipher(IFactory factory, AlgorithmIdentifier parameters)
        {
            // создать алгоритм шифрования
            ICipher cipher = (ICipher)factory.CreateAlgorithm(parameters, typeof(ICipher)); 

            // проверить наличие алгоритма
            if (cipher == null) throw new NotSupportedException(); return cipher; 
        }
        // создать алгоритм хэширования
        private static IHash CreateHash(IFactory factory, AlgorithmIdentifier parameters)
        {
            // создать алгоритм хэширования
            IHash hash = (IHash)factory.CreateAlgorithm(parameters, typeof(IHash)); 

            // проверить наличие алгоритма
            if (hash == null) throw new NotSupportedException(); return hash; 
        }
        // создать алгоритм шифрования ключа
        private static IKeyWrap CreateKeyWrap(IFactory factory, AlgorithmIdentifier parameters)
        {
            // создать алгоритм шифрования ключа
            IKeyWrap keyWrap = (IKeyWrap)factory.CreateAlgorithm(parameters, typeof(IKeyWrap)); 

            // проверить наличие алгоритма
            if (keyWrap == null) throw new NotSupportedException(); return keyWrap; 
        }
        // вычислить ключ шифрования ключа на пароле
        private static IKey DeriveKey(IFactory factory, 
            AlgorithmIdentifier parameters, IKey password, int keySize)
        {
            // создать алгоритм вывода ключа
            IKeyDerive keyDerive = (IKeyDerive)factory.CreateAlgorithm(parameters, typeof(IKeyDerive)); 

            // проверить наличие алгоритма
            if (keyDerive == null) throw new NotSupportedException(); 

            // вычислить ключ
            return keyDerive.DeriveKey(password, keySize); 
        }
        // зашифровать содержимое на случайном ключе
        private static EncryptedContentInfo EncryptContent(IFactory factory, IRand rand, 
            AlgorithmIdentifier parameters, string dataType, byte[] data, out IKey key)
        {
            // создать алгоритм шифрования
            ICipher cipher = CreateCipher(factory, parameters); 

            // сгенерировать ключ шифрования
            key = Crypto.GenerateKey(rand, cipher.KeySize); 

            // зашифровать данные
            byte[] encrypted = Crypto.EncryptData(cipher, key, data, 0, data.Length); 

            // закодировать данные
            return new EncryptedContentInfo(dataType, parameters, new OctetString(encrypted)); 
        }
        // расшифровать содержимое
        private static byte[] DecryptContent(IFactory factory, 
            IKey key, EncryptedContentInfo content, out string dataType)
        {
            // получить тип данных
            dataType = content.ContentType.Value; 

            // получить зашифрованные данные
            byte[] encrypted = content.EncryptedContent.Value; 

            // расшифровать данные
            return Crypto.DecryptData(CreateCipher(factory, 
                content.ContentEncryptionAlgorithm), key, encrypted, 0, encrypted.Length
            ); 
        }
        // закодировать EnvelopedData
        private static EnvelopedData EncodeEnvelopedData(int version, 
            IEncodable recipientInfo, EncryptedContentInfo content, Attributes attributes)
        {
            // закодировать обязательные поля
            List<IEncodable> items = new List<IEncodable>(); 
            items.Add(new Integer(version)); items.Add(EncodeSet(recipientInfo)); items.Add(content); 

            // закодировать незащищенные атрибуты
            if (attributes != null) items.Add(Encodable.Encode(
                Tag.Context(1), PC.Constructed, attributes.Content
            )); 
            // закодировать данные
            return new EnvelopedData(Encodable.Decode(EncodeSequence(items.ToArray()))); 
        }
        // закодировать подписываемые атрибуты (тип данных и хэш-значение, RFC 5652 11.1, 11.2)
        private static byte[] EncodeSignedAttributes(Attributes attributes, string dataType, byte[] hash)
        {
            // закодировать обязательные атрибуты
            List<byte[]> items = new List<byte[]>(); 
            items.Add(EncodeSequence(new ObjectIdentifier("1.2.840.113549.1.9.3"), 
                EncodeSet(new ObjectIdentifier(dataType))
            )); 
            items.Add(EncodeSequence(new ObjectIdentifier("1.2.840.113549.1.9.4"), 
                EncodeSet(new OctetString(hash))
            )); 
            // добавить атрибуты вызывающей стороны
            foreach (IEncodable attribute in attributes)
            {
                // пропустить обязательные атрибуты
                string oid = new ObjectIdentifier(((Sequence)attribute)[0]).Value; 
                if (oid == "1.2.840.113549.1.9.3" || oid == "1.2.840.113549.1.9.4") continue; 

                // добавить атрибут
                items.Add(attribute.Encoded); 
            }
            // упорядочить кодировки (DER SET OF)
            items.Sort(CompareEncodings); 

            // закодировать атрибуты
            return Encodable.Encode(Tag.Set, PC.Constructed, Tools.ArrayConcat(items.ToArray())).Encoded; 
        }
        // найти атрибут хэш-значения
        private static byte[] FindMessageDigest(IEncodable signedAttrs)
        {
            // раскодировать атрибуты
            IEncodable set = Encodable.Decode(Encodable.Encode(Tag.Set, PC.Constructed, signedAttrs.Content).Encoded); 

            // для всех атрибутов
            foreach (IEncodable attribute in (Sequence)set)
            {
                // проверить тип атрибута
                Sequence attr = (Sequence)attribute; if (new ObjectIdentifier(attr[0]).Value != "1.2.840.113549.1.9.4") continue; 

                // вернуть хэш-значение
                foreach (IEncodable value in (Sequence)attr[1]) return new OctetString(value).Value; 
            }
            return null; 
        }
        // сравнить идентификатор получателя или подписывающего с сертификатом
        private static bool MatchIdentifier(IEncodable identifier, Certificate certificate)
        {
            // для идентификатора ключа [0]
            if (identifier.Tag == Tag.Context(0))
            {
                // сравнить идентификатор ключа
                return certificate.SubjectKeyIdentifier != null && Tools.ArrayEquals(
                    identifier.Content, certificate.SubjectKeyIdentifier.Value
                ); 
            }
            // сравнить издателя и серийный номер
            return Tools.ArrayEquals(identifier.Encoded, certificate.IssuerSerialNumber.Encoded); 
        }
        // сравнить кодировки
        private static int CompareEncodings(byte[] a, byte[] b)
        {
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                if (a[i] != b[i]) return a[i] - b[i]; 
            }
            return a.Length - b.Length; 
        }
        // закодировать последовательность
        private static byte[] EncodeSequence(params IEncodable[] items)
        {
            byte[][] encodings = new byte[items.Length][]; 
            for (int i = 0; i < items.Length; i++) encodings[i] = items[i].Encoded; 

            return Encodable.Encode(Tag.Sequence, PC.Constructed, Tools.ArrayConcat(encodings)).Encoded; 
        }
        // закодировать множество из одного элемента
        private static IEncodable EncodeSet(IEncodable item)
        {
            return Encodable.Encode(Tag.Set, PC.Constructed, item.Encoded); 
        }
        #endregion
    }
}
