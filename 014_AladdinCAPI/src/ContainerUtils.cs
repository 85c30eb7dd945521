using System;
using System.IO;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.Math;
 
using Aladdin.CAPI.PKCS12;
using Aladdin.CAPI.PBE;
using Aladdin.CAPI.SCard;

using Aladdin.Logging;

namespace Aladdin.CAPI
{
    /// <summary>
    /// Stateless helpers that create, copy and certify key pairs in containers. Every method that
    /// writes keys first calls SetProviderCulture so that PKCS#12 and PBE providers are bound to
    /// the user's parameters before a container is created or opened for writing.
    /// </summary>
    public static class ContainerUtils
    {
        //////////////////////////////////////////////////////////////////////////////////
        // От имени текущей культуры пользователя необходимо 
        // выработать случайное число для генерации ключевой пары
        //////////////////////////////////////////////////////////////////////////////////
        [DebugAspect]
        private static IRand SetProviderCulture(
            ICryptoEnvironment environment, IProvider provider, string keyOID
            )
        {
        // проверить необходимость записи
        if (provider is PKCS12.Provider) 
        {
            // получить параметры от имени пользователя для PKCS12
            ICulture culture = environment.Culture(keyOID);

            // выработать инициализацию и случайное число
            IRand randomHash = environment.Rand(keyOID, RandType.Enhanced);
            // Both random sources are drawn for the same key OID before SetCulture, so the
            // user-bound generator returned to the caller is the very instance the PKCS#12
            // provider was configured with; callers rely on this to use one generator for keys,
            // serial number and signature.
            IRand randomUser = environment.Rand(keyOID, RandType.Default);

            // установить параметры от имени пользователя
            ((PKCS12.Provider)provider).SetCulture(culture, randomUser, randomHash);

            // вернуть результат
            return randomUser; 
        }

        // проверить способ защиты как пароль
        if (provider is PBE.Provider)
        {
            // выработать инициализацию и случайное число
            IRand randomHash = environment.Rand(keyOID, RandType.Enhanced);
            // Unlike the PKCS#12 branch, no ICulture object is passed here: the PBE provider
            // receives only the key OID together with the two generators.
            IRand randomUser = environment.Rand(keyOID, RandType.Default);

            // установить параметры от имени пользователя
            ((PBE.Provider)provider).SetCulture(keyOID, randomUser, randomHash);

            // вернуть результат
            return randomUser; 
        }

        // для провайдеров на основе токенов получить случайные числа
        return provider.GetRand(RandType.Default);
        }
        //////////////////////////////////////////////////////////////////////////////////
        // Сгенерировать ключевую пару и сохранить в контейнере
        //////////////////////////////////////////////////////////////////////////////////
        [DebugAspect]
        public static void GenerateKeyPair(ICryptoEnvironment environment,
            ContainerInfo info, Authentication authentication, string keyOID, 
            KeyUsage keyUsage, KeyFlags keyFlags, 
            IEncodable subject, DateTime notBefore, DateTime notAfter)
        {
            // От имени текущей культуры пользователя необходимо 
            // выработать случайное число для генерации ключевой пары
            IRand random = SetProviderCulture(environment, info.Store.Provider, keyOID);

            // получить параметры алгоритма по умолчанию
            ICulture culture = environment.Culture(keyOID);

            // получить параметры ключевой системы
            AlgorithmIdentifier keyParameters = culture.KeyParameters(keyOID, keyUsage);

            // получить параметры подписи для ключа
            AlgorithmIdentifier signParameters = culture.SignParameters(keyOID, random);

            // создать контейнер для хранения ключей 
            bool statik; Container container = Container.Create(info, authentication, out statik);

            // для корректной обработки ошибок
            try {

            // выработать ключевую пару
            IPublicKey publicKey; IPrivateKey privateKey;

            // выработать ключи и PKCS#10-идентификатор PublicKeyInfo
            byte[] keyID = Crypto.GenerateKeyPair (info.Store.Provider.Factory, 
                keyParameters, keyUsage, keyFlags, container, 
                out publicKey, out privateKey
                );

            // выработать случайное серийное число
            BigInteger serialNumber = Rand.Generate(random, 63);

            // построить самоподписанный сертификат для ключа
            Certificate certificate = PKI.CreateSelfSignedCertificate(
                privateKey.Provider.Factory, random, serialNumber, subject, 
                publicKey, notBefore, notAfter, keyUsage, null, signParameters,
                privateKey
                );
            
            // сохранить сертификат в контейнере
            container.SetCertificate(keyID, certificate); container.Dispose(); }
            catch {
                // удалить контейнер для непубличных ключей
                container.Dispose(); if (!statik) throw;

                // удалить статический контейнер
                try { info.Store.DeleteContainer(info, authentication); } catch {}
                // Reached only when Container.Create reported statik: the container was created
                // for this call, so it is deleted to leave no half-filled container behind. Any
                // failure of the delete is swallowed so that the original exception is the one
                // rethrown; when statik is false the container is only disposed and the error
                // rethrown at once.
                throw; }
        }
        //////////////////////////////////////////////////////////////////////////////////
        // Импортировать ключевую пару и сохранить в контейнере
        //////////////////////////////////////////////////////////////////////////////////
        [DebugAspect]
        public static byte[] ImportKeyPair(ICryptoEnvironment environment, 
            ContainerInfo infoTo, Authentication authenticationTo, KeyFlags keyFlags, 
            ContainerInfo infoFrom, Authentication authenticationFrom, byte[] keyID)
        {
            // получить параметры ключа
            using (Container containerFrom = infoFrom.Store.OpenContainer(
                infoFrom, FileAccess.Read, authenticationFrom)) { 

            // найти ключевую пару
            IPrivateKey privateKey = containerFrom.GetPrivateKey(keyID);

            // получить открытый ключ
            IPublicKey publicKey = containerFrom.GetPublicKey(keyID);

            // получить сертификат ключа
            Certificate certificate = containerFrom.GetCertificate(keyID);

            // проверить наличие сертификата ключа
            if (certificate == null) throw new ObjectNotFoundException(); 

            // определить алгоритм ключа для выбора генератора
            string keyOID = publicKey.KeyFactory.Oid; 

            // От имени текущей культуры пользователя необходимо 
            // выработать случайное число для генерации ключевой пары
            IRand random = SetProviderCulture(environment, infoTo.Store.Provider, keyOID);

               {
            // создать контейнер для хранения ключей 
            bool statik; Container container = Container.Create(infoTo, authenticationTo, out statik);

            // для корректной обработки ошибок
            try {

            // секретные параметры от имени текущего пользователя
            IPublicKey publicKeyCopy; IPrivateKey privateKeyCopy;

            // скопировать ключи и получить PKCS#10-идентификатор PublicKeyInfo
            keyID = Crypto.ImportKeyPair (publicKey, privateKey, 
                random, container, certificate.KeyUsage, keyFlags, 
                out publicKeyCopy, out privateKeyCopy
                );
            
            // сохранить сертификат в контейнере
            container.SetCertificate(keyID, certificate); container.Dispose();

            // вернуть результат
            return keyID; }
            catch {
                 
                // удалить контейнер для непубличных ключей
                container.Dispose(); if (!statik) throw;
 
                // удалить статический контейнер
                try { infoTo.Store.DeleteContainer(infoTo, authenticationTo); } catch {}
                // Same cleanup as in key generation: the destination container is deleted only
                // when statik is true, and a failing delete never hides the import error. The
                // source container is disposed afterwards by the outer using block.
                throw; }
                } 
            }
        }
        //////////////////////////////////////////////////////////////////////////////////
        // Создать PKCS#10-запрос на сертификат
        //////////////////////////////////////////////////////////////////////////////////
        [DebugAspect]
        public static CertificateRequest CreateCertificateRequest(
            ICryptoEnvironment environment, ContainerInfo info, 
            Authentication authentication, Certificate certificate)
        {
            // PKCS#12 and PBE containers are read with the parameters of the key's culture
            SetProviderCulture(environment, info.Store.Provider, certificate.PublicKeyInfo.Algorithm.Algorithm.Value);

            // открыть контейнер на чтение
            using (Container container = info.Store.OpenContainer(
                info, FileAccess.Read, authentication)) {

            // найти ключи для сертификата
            byte[][] keyIDs = container.GetKeyIDs(certificate.PublicKeyInfo); 
 
            // проверить наличие ключа
            if (keyIDs.Length == 0) throw new ObjectNotFoundException(); 

            // получить закрытый ключ
            IPrivateKey privateKey = container.GetPrivateKey(keyIDs[0]); 

            // получить открытый ключ
            IPublicKey publicKey = certificate.PublicKey; 

            // получить субъект для сертификата
            IEncodable subject = Encodable.Decode(certificate.SubjectDN);

            // получить параметры алгоритма по умолчанию
            ICulture culture = environment.Culture(publicKey.KeyFactory.Oid);

            // выработать случайное число
            IRand random = environment.Rand(publicKey.KeyFactory.Oid, RandType.Default);

            // получить параметры подписи для ключа
            AlgorithmIdentifier signParameters = culture.SignParameters(
                publicKey.KeyFactory.Oid, random);

            // создать стандартный PKCS#10-запрос на сертификат
            return PKI.CreateCertificationRequest(random, subject, 
                publicKey, privateKey, certificate.KeyUsage, null, signParameters
                );

            }
        }
        //////////////////////////////////////////////////////////////////////////////////
        // Сохранить сертификат
        //////////////////////////////////////////////////////////////////////////////////
        [DebugAspect]
        public static void SetCertificate(ICryptoEnvironment environment,
            ContainerInfo info, Authentication authentication, Certificate certificate)
        {
            // определить алгоритм ключа для выбора генератора
            string keyOID = certificate.PublicKeyInfo.Algorithm.Algorithm.Value; 

            // От имени текущей культуры пользователя необходимо 
            // выработать случайное число для генерации ключевой пары
            SetProviderCulture(environment, info.Store.Provider, keyOID);

               {
            // открыть контейнер на запись
            using (Container container = info.Store.OpenContainer(
                info, FileAccess.ReadWrite, authentication)) {

            // найти все ключи для сертификата
            byte[][] keyIDs = container.GetKeyIDs(certificate.PublicKeyInfo);

            // проверить наличие ключей
            if (keyIDs.Length == 0) throw new ObjectNotFoundException(); 

            // установить сертификат для всех ключей
            foreach (byte[] keyID in keyIDs) container.SetCertificate(keyID, certificate);

            }
                }
        }
    }
}
