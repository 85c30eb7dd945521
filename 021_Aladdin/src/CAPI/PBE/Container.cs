using System;
using System.IO;
using System.Text;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.PBE;

namespace Aladdin.CAPI.PBE
{
    ////////////////////////////////////////////////////////////////////////
    // Контейнер с парольной защитой
    ////////////////////////////////////////////////////////////////////////
    public class Container : SoftwareContainer
    {
        // Контейнер
        PbeContainer container;
        /// <summary>
        /// Stays null until the correct password is supplied or a key pair is generated.
        /// </summary>
        IPrivateKey  privateKey;
        /// <summary>
        /// Null when the stored certificate part is empty; key lookups then return no identifiers.
        /// </summary>
        Certificate  certificate;
        byte[]       encoded;

        // Конструктор
        public Container(ContainerInfo info, Stream stream, PasswordCallback callback) : base(info, stream, callback)
        {
            // считываем данные
            byte[] inData = new byte[stream.Length];
            // The whole stream is read in one call, so the length must be known and the data must
            // be base-64 text in ASCII.
            stream.Read(inData, 0, inData.Length);

            // раскодируем данные и декодируем контейнер
            inData = Convert.FromBase64String(Encoding.ASCII.GetString(inData));
            // Only the outer structure is decoded here; the key stays encrypted until a password
            // is set.
            container = new PbeContainer(Encodable.Decode(inData));

            // декодируем структуру данных
            PbeData data = new PbeData(Encodable.Decode(container.Data.Value));

            // в случае ненулевой длины - разбираем сертификат
            if (data.Certificate.Content.Length > 0)
                certificate = new Certificate(data.Certificate.Content, info.Store.Provider.Factory);

            // кодируем контейнер в base-64
            encoded = Encoding.ASCII.GetBytes(Convert.ToBase64String(container.Encoded));
        }
        /// <summary>
        /// The cached base-64 text is rebuilt after every change to the container, so it always
        /// matches the current key and certificate.
        /// </summary>
        public override byte[] Encoded { get { return encoded; } }

        // Установить пароль
        protected override void SetPassword(string password)
        {
            // The password is passed to the base only after decryption succeeds, so a wrong
            // password is never stored.
            Provider provider = (Provider)Info.Store.Provider;
            try {

                // расшифровываем данные контейнера
                byte[] privateKeyInfo = provider.DecryptContainer(container, password);

                // сохранить пароль в контейнере
                base.SetPassword(password);

                // в случае ненулевой длины - разбираем ключ
                if (privateKeyInfo.Length > 0)
                {
                    // раскодируем структуру данных
                    PrivateKeyInfo info = new PrivateKeyInfo(Encodable.Decode(privateKeyInfo));

                    // декодируем личный ключ
                    privateKey = PKI.DecodePrivateKey(provider.Factory, info);
                    // A key that decodes to null is rejected here rather than left unset, so a
                    // wrong key format never looks like an empty container; the password is
                    // already stored by this point.
                    if (privateKey == null) throw new InvalidOperationException();
                }
            }
            catch (Exception) { throw; }
        }

        /////////////////////////////////////////////////////////////////////////////
        // Работа с ключами
        /////////////////////////////////////////////////////////////////////////////
        public override byte[][] GetKeyIDs(KeyUsage keyUsage)
        {
            // A key is reported only when the certificate allows every requested usage bit; for
            // example, asking for signing plus key encipherment fails if only key encipherment is
            // set.
            try {
                // при отсутствии сертификата ключей нет
                if (certificate == null) return new byte[0][];

                // сравнить назначение
                if ((certificate.KeyUsage & keyUsage) != keyUsage) return new byte[0][];

                // пароль и сертификат не запрашиваются
                return new byte[][]{ new byte[0] };
            }
            catch (Exception) { throw; }
        }
        /// <summary>
        /// A key is reported only when the certificate's public key equals the given one; with no
        /// certificate nothing is found even if a private key was decrypted.
        /// </summary>
        public override byte[][] GetKeyIDs(SubjectPublicKeyInfo keyInfo) 
        {
            try {
                // при отсутствии сертификата ключей нет
                if (certificate == null) return new byte[0][];

                // сравнить ключи
                if (!certificate.PublicKeyInfo.Equals(keyInfo)) return new byte[0][];

                // пароль и сертификат не запрашиваются
                return new byte[][]{ new byte[0] };
            }
            catch (Exception) { throw; }
        }

        // Получить сертификат ключа
        public override Certificate GetCertificate(byte[] keyID)
        {
            // The certificate may be null when none is bound; it is returned as is.
            try {
                // проверить идентификатор ключа
                if (keyID.Length != 0) throw new ObjectNotFoundException();

                // вернуть сертификат ключа
                return certificate;
            }
            catch (Exception) { throw; }
        }

        // Получить личный ключ
        public override IPrivateKey GetPrivateKey(byte[] keyID)
        {
            try {
                // проверить идентификатор ключа
                if (keyID.Length != 0) throw new ObjectNotFoundException();

                // проверить аутентификацию пользователя
                Authenticate(); return privateKey;
            }
            catch (Exception) { throw; }
        }

        // Получить открытый ключ
        public override IPublicKey GetPublicKey(byte[] keyID)
        {
            // The public key comes from the certificate, so a certificate must be bound before
            // this is called.
            try {
                // проверить идентификатор ключа
                if (keyID.Length != 0) throw new ObjectNotFoundException();

                // вернуть открытый ключ
                return certificate.PublicKey;
            }
            catch (Exception) { throw; }
        }

        // Связать сертификат с личным ключом
        public override void SetCertificate(byte[] keyID, Certificate certificate)
        {
            // The container is re-encrypted with the stored password before the new certificate
            // replaces the old one, so a failed encryption leaves the previous state.
            try {
                // проверить идентификатор ключа
                if (keyID.Length != 0) throw new ObjectNotFoundException();

                // проверить назначение сертификата
                if ((certificate.KeyUsage & KeyUsage.keyEncipherment) == 0)
                     throw new System.ArgumentException();

                // проверить аутентификацию пользователя
                Authenticate();
                {
                    // получить контекст
                    Provider provider = (Provider)Info.Store.Provider;

                    // закодировать личный ключ
                    byte[] privateKeyInfo = new byte[0];
                    // When no private key is held, an empty key part is written, so the container
                    // can carry a certificate alone.
                    if (privateKey != null) privateKeyInfo = PKI.EncodePrivateKey(privateKey, null).Encoded;

                    // закодировать сертификат
                    byte[] certificateInfo = certificate.Encoded;

                    // закодировать контейнер данных
                    container = provider.EncryptContainer(container.OID.Value, certificateInfo, privateKeyInfo, Password);

                    // кодируем контейнер в base-64
                    encoded = Encoding.ASCII.GetBytes(Convert.ToBase64String(container.Encoded));
                }

                // сохранить сертификат
                this.certificate = certificate;

                // сохраняем сертификат в общем контейнере
                base.SetCertificate(keyID, certificate);
            }
            catch (Exception) { throw; }
        }

        /////////////////////////////////////////////////////////////////////////////
        // Генерация ключей
        /////////////////////////////////////////////////////////////////////////////
        protected override byte[] SetKeyPair(IRand rand, KeyUsage keyUsage, IPublicKey publicKey, IPrivateKey privateKey)
        {
            // The certificate is created with the start and end of validity both set to the
            // current time, so it is valid for a single instant.
            try {
                // проверить назначение генерируемой ключевой пары
                if ((keyUsage & KeyUsage.keyEncipherment) == 0) throw new InvalidKeyTypeException();

                // получить текущий контекст
                Provider provider = (Provider)Info.Store.Provider;

                // The container holds at most one key pair, and its identifier is always the empty
                // array; every lookup rejects any other identifier.
                byte[] keyID = new byte[0];

                // имя по-умолчанию - "CN=PBE"
                string subjectName = "CN=PBE"; DateTime notBefore = DateTime.Now, notAfter = notBefore;

                // выполняем генерацию сертификата с заданными параметрами
                Certificate certificate = provider.CreateCertificate(
                    container.OID.Value, rand, publicKey, privateKey, 
                    subjectName, notBefore, notAfter
                    );

                // сохранить личный ключ контейнера
                this.privateKey = privateKey;

                // сохранить сертификат и личный ключ
                SetCertificate(keyID, certificate);

                // The returned identifier is the same empty array the other methods accept, so
                // callers can pass it straight back.
                return keyID;
            }
            catch (Exception) { throw; }
        }

        // Удалить пару ключей
        public override void DeleteKeyPair(byte[] keyID)
        {
            // Both parts are replaced with empty data under the same password and container type,
            // so the container stays openable but holds no keys.
            try {
                // проверить идентификатор ключа
                if (keyID.Length != 0) return;

                // получить текущий контекст
                Provider provider = (Provider)Info.Store.Provider;

                // проверить аутентификацию пользователя
                Authenticate();

                // очистить данные контейнера
                container = provider.EncryptContainer(container.OID.Value, new byte[0], new byte[0], Password);

                // кодируем контейнер в base-64
                encoded = Encoding.ASCII.GetBytes(Convert.ToBase64String(container.Encoded));

                // сбросить ссылки на данные
                privateKey = null; certificate = null;

                // удалить ключи в общем контейнере
                base.DeleteKeyPair(keyID);
            }
            catch (Exception) { throw; }
        }
    }
}
