using System;
using System.IO;
using System.Threading;
using System.Globalization;
using System.Runtime.InteropServices;

using Aladdin.ASN1;
using Aladdin.CAPI;
using Aladdin.CAPI.GUI;
using Aladdin.CAPI.PKCS12;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.Logging;

using PostSharp.Aspects;

namespace Aladdin.CAPI.COM
{
    /// <summary>
    /// Exposed to COM through a dual interface; overloads taking byte arrays are hidden from COM,
    /// so COM clients use the string forms with comma-separated Base64.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PrivateKey : IPrivateKey
    {
        /// <summary>
        /// A provider name containing "PKCS12" in any letter case always selects the PKCS#12 store.
        /// Any other name must match a registered provider name exactly, case-sensitive; the first
        /// match wins, and if none matches ObjectNotFoundException is thrown. The container info is
        /// read once here, so later calls assume the container still exists.
        /// </summary>
        internal PrivateKey(

          CultureInfo cultureInfo,
          ICryptoEnvironment environment,
          String providerName, 
          String containerName, 
          Aladdin.CAPI.Certificate certificate)
        {
            // The culture is kept for resource lookups in the string methods; it is not applied
            // during construction.
            this.cultureInfo = cultureInfo;
            this.environment = environment;

            this.certificate = certificate;

            // проверить имя провайдера
            if (providerName.ToUpper().Contains("PKCS12"))
            {
                // выбрать провайдер
                IProvider provider = new Aladdin.CAPI.PKCS12.Provider(

                    environment.Factories);

                // открыть локальное хранилище
                store = provider.GetStore(containerName);
            }
            
            else

            {
                // для всех провайдеров ..
                foreach (IProvider p in environment.Factories.Providers.Values)
                {
                    // выбрать текущее имя
                    if (p.Name != providerName) continue;

                    // открыть локальное хранилище
                    store = p.GetStore(containerName); break;
                }

                // проверить открытие хранилища
                if (store == null) throw new ObjectNotFoundException();
            }

            // получить информацию по имени контейнера
            info = store.GetContainerInfo(containerName);
        }

        /// <summary>
        /// Hidden from COM because a delegate type cannot be marshalled as a dual interface member.
        /// </summary>
        [ComVisible(false)]
        public delegate void Check(PrivateKey privateKey);

        // имя провайдера
        public virtual String ProviderName
        {
            get { return store.Provider.Name; }
        }

        // уникальное имя контейнера
        public virtual String ContainerName
        {
            get { return info.UniqueName; }
        }

        // сертификат, связанный с ключом
        public virtual ICertificate Certificate
        {
            // A new wrapper is created on each read, so COM clients get distinct objects for the
            // same certificate.
            get { return new Certificate(cultureInfo, environment, certificate); }
        }

        // закодировать данные
        public virtual String Encode()
        {
            // закодировать сертификат
            String encoded = Convert.ToBase64String(certificate.Encoded);

            // вернуть структуру 
            return String.Format("{0},{1},{2}", ProviderName, ContainerName, encoded);
        }

        // установить пароль
        public virtual String Password
        {
            // Write-only; the value is kept for the lifetime of this object and reused by every
            // later decrypt and sign call.
            set { password = value; }
        }


        /// <summary>
        /// A null password means a PIN dialog with no owner window is shown on every open, or,
        /// with GUI false, only a password already cached for the container is tried; once the
        /// Password property is set, no dialog is shown. An empty password is passed on as a
        /// password, not treated as null.
        /// </summary>
        private Authentication Authentication(String password, bool GUI)
        {
            // проверить способ аутентификации
            if (password == null)
            {
                // запросить пароль (без диалога - только из кэша)
                return GUI ? PinDialog.GetAuthentication(IntPtr.Zero) : new PasswordAuthentication((PasswordCallback)null);
            }
            else
            {
                // установить пароль 
                return new PasswordAuthentication(password);
            }
        }

        // проверить лицензию
        public void CheckLicense(String product)
        {
            // заглушка
        }

        // расшифровать данные
        private Byte[] Decrypt(Aladdin.CAPI.IPrivateKey privateKey, Byte[] data)
        {
            // прочитать структуру
            Aladdin.ASN1.ISO.PKCS.ContentInfo encryptedData = 
                new Aladdin.ASN1.ISO.PKCS.ContentInfo(Encodable.Decode(data));

            // проверить тип данных
            if (encryptedData.ContentType.Value != "1.2.840.113549.1.7.3") 
                throw new InvalidDataException();

            // прочитать структуру
            Aladdin.ASN1.ISO.PKCS.PKCS7.EnvelopedData envelopedData = 
                new Aladdin.ASN1.ISO.PKCS.PKCS7.EnvelopedData(encryptedData.Inner);

            // расшифровать данные
            return CMS.Decrypt(environment.Factories, privateKey, certificate, 

                               envelopedData, out _);
        }

        // расшифровать данные
        [ComVisible(false)]
        public Byte[] Decrypt(Byte[] data, bool GUI)
        {
            // получить нужный доступ
            Authentication authentication = Authentication(password, GUI);

            // расшифровать данные

            using (Container container = store.OpenContainer(info, 

                                  FileAccess.Read, authentication))
            {
                // получить идентификаторы закрытых ключей
                Byte[][] keyIDs = 

                    container.GetKeyIDs(certificate.PublicKeyInfo);

                // проверить наличие закрытого ключа
                if (keyIDs.Length == 0) throw new ObjectNotFoundException();

                // получить закрытый ключ
                Aladdin.CAPI.IPrivateKey privateKey = container.GetPrivateKey(keyIDs[0]);

                // расшифровать данные
                return Decrypt(privateKey, data);
            }
        }

        // расшифровать данные
        public virtual String Decrypt(String data, bool GUI)
        {
            // получить нужный доступ
            Authentication authentication = Authentication(password, GUI);

            // установить культуру для ресурсов
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            // The UI culture is switched to the one given at construction so that resources loaded
            // during the call, such as PIN dialog text, use it; the finally block restores the
            // caller's culture even when decryption or Base64 parsing throws.
            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            // Each comma-separated item must be Base64; one bad item throws FormatException and no
            // partial result is returned. An empty input string yields one empty item, which
            // decodes to zero bytes and is still passed to decryption.
            try
            {
                // разделить данные
                String[] splited = data.Split(',');

                // расшифровать данные

                using (Container container = store.OpenContainer(info, 

                                  FileAccess.Read, authentication))
                {
                    // получить идентификаторы закрытых ключей
                    Byte[][] keyIDs = 

                        container.GetKeyIDs(certificate.PublicKeyInfo);

                    // проверить наличие закрытого ключа
                    if (keyIDs.Length == 0) throw new ObjectNotFoundException();

                    // получить закрытый ключ
                    Aladdin.CAPI.IPrivateKey privateKey = container.GetPrivateKey(keyIDs[0]);

                    // для всех данных ..
                    for (int i = 0; i < splited.Length; i++)
                    {
                        // получить блоб
                        Byte[] blob = Convert.FromBase64String(splited[i]);

                        // расшифровать данные
                        Byte[] decrypted = Decrypt(privateKey, blob);

                        // кодировать
                        splited[i] = Convert.ToBase64String(decrypted);
                    }

                    // собрать данные
                    return String.Join(",", splited);
                }
            }
            finally
            {
                // вернуть культуру
                Thread.CurrentThread.CurrentUICulture = culture; 
            }
        }

        // подписать данные
        private Byte[] SignData(Aladdin.CAPI.IPrivateKey privateKey, Byte[] data)
        {
            // получить открытый ключ
            String oid = certificate.PublicKey.KeyFactory.Oid;
            // Culture and random source are chosen by the algorithm OID of the certificate's
            // public key, so the signature parameters follow the key type.
            ICulture culture = environment.Culture(oid);
            IRand    rand    = environment.Rand(oid, RandType.Default);

            // подписать данные
            Aladdin.ASN1.ISO.PKCS.ContentInfo signedData = Culture.SignData
                                        
                (environment.Factories, culture, rand, privateKey, 

                                        certificate, "1.2.840.113549.1.7.1", data);

            // вернуть подпись
            return signedData.Encoded;
        }

        // подписать данные
        [ComVisible(false)]
        public Byte[] SignData(Byte[] data, bool GUI)
        {
            // получить нужный доступ
            Authentication authentication = Authentication(password, GUI);

            // The container is opened with read access only and disposed before returning, so the
            // key cannot be used after this call; only the first key ID matching the certificate's
            // public key is used when there are several.
            using (Container container = store.OpenContainer(info, 

                               FileAccess.Read, authentication))
            {
                // получить идентификаторы закрытых ключей
                Byte[][] keyIDs = 

                    container.GetKeyIDs(certificate.PublicKeyInfo);

                // проверить наличие закрытого ключа
                if (keyIDs.Length == 0) throw new ObjectNotFoundException();

                // получить закрытый ключ
                Aladdin.CAPI.IPrivateKey privateKey = container.GetPrivateKey(keyIDs[0]);

                // подписать данные
                return SignData(privateKey, data);
            }
        }

        // подписать данные
        public virtual String SignData(String data, bool GUI)
        {
            // получить нужный доступ
            Authentication authentication = Authentication(password, GUI);

            // установить культуру для ресурсов
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            // The UI culture is switched to the construction culture for resources loaded while
            // signing, and restored in finally whatever the outcome.
            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            // Items are signed in order and joined with commas, so the output has exactly as many
            // items as the input, e.g. "QQ==,Qg==" gives two signatures in the same order.
            try
            {
                // разделить данные
                String[] splited = data.Split(',');

                // Authentication is resolved before the culture switch, so a PIN dialog shown
                // there uses the caller's UI culture, not the construction culture.
                using (Container container = store.OpenContainer(info, 

                               FileAccess.Read, authentication))
                {
                    // получить идентификаторы закрытых ключей
                    Byte[][] keyIDs = 

                        container.GetKeyIDs(certificate.PublicKeyInfo);

                    // проверить наличие закрытого ключа
                    if (keyIDs.Length == 0) throw new ObjectNotFoundException();

                    // получить закрытый ключ
                    Aladdin.CAPI.IPrivateKey privateKey = container.GetPrivateKey(keyIDs[0]);

                    // для всех данных ..
                    for (int i = 0; i < splited.Length; i++)
                    {
                        // получить блоб
                        Byte[] blob = Convert.FromBase64String(splited[i]);

                        // подписать данные
                        Byte[] signedData = SignData(privateKey, blob);

                        // кодировать
                        splited[i] = Convert.ToBase64String(signedData);
                    }

                    // собрать данные
                    return String.Join(",", splited);
                }
            }
            finally
            {
                // вернуть культуру
                Thread.CurrentThread.CurrentUICulture = culture; 
            }
        }

        // хранилище
        private CultureInfo cultureInfo;
        private ICryptoEnvironment environment;
        private ProviderStore store;
        private ContainerInfo info;

        // сертификат
        private Aladdin.CAPI.Certificate certificate;

        // пароль
        private String password;
    }
}
