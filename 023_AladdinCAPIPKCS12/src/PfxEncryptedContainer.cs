/*
 * Keeps a password and encrypts or decrypts PFX content with it in one of three formats, picked by
 * the encryptionType argument: EncryptedPrivateKeyInfo, EnvelopedData or EncryptedData.
 * SetEncryptedPassword must run before either operation; until then both throw
 * UnauthorizedAccessException. The culture supplies the algorithm parameters for new encryption,
 * and rand supplies the randomness. Each Decrypt branch also returns a PfxEncryptor closure that
 * re-encrypts changed plaintext with the algorithm parameters read from the input, so a rewrite
 * can keep the original algorithms.
 */
using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKCS.PKCS12;

using Aladdin.CAPI;

using Aladdin.Logging;

namespace Aladdin.CAPI.PKCS12
{
    ///////////////////////////////////////////////////////////////////////////
    //
    // Зашифрованный контейнер
    //
    ///////////////////////////////////////////////////////////////////////////
    public abstract class PfxEncryptedContainer : PfxContainer
    {
        // Фабрика алгоритмов, профиль и генератор случайных чисел
        private IFactory factory; private ICulture culture; private IRand rand;

        // Установить пароль и выбрать режим расшифрования
        public void SetEncryptedPassword(string password)
            // Закодировать пароль и запомнить его
        {
            // The password is stored as an encoded key rather than as the raw string, and every
            // later encryption and decryption reads this field.
            this.password = Culture.EncodePassword(password);
            // Выбрать режим расшифрования
            Decrypt(new PfxDecryptor(Decrypt));
        }
        // Ключ шифрования
        private IKey password;

    ///////////////////////////////////////////////////////////////////////////
    // Создание объекта
    ///////////////////////////////////////////////////////////////////////////
    protected PfxEncryptedContainer(
        PFX content, IFactory factory, ICulture culture, IRand rand) : base(content)
        // Создать контейнер
    {
        // Запомнить параметры
        this.factory = factory; this.culture = culture; this.rand = rand;
    }

    ///////////////////////////////////////////////////////////////////////////
    // Фабрика алгоритмов, профиль и генератор случайных чисел
    ///////////////////////////////////////////////////////////////////////////
    public IFactory Factory { get { return factory; } }
    public ICulture Culture { get { return culture; } }
    public IRand    Rand    { get { return rand;    } }

    ///////////////////////////////////////////////////////////////////////////
    // Возможность модификации контейнера
    ///////////////////////////////////////////////////////////////////////////
    protected override bool IsWriteOperationSupport()
    {
        // Возможность модификации контейнера
        return culture != null && rand != null;
    }

    ///////////////////////////////////////////////////////////////////////////
    // Преобразование данных
    ///////////////////////////////////////////////////////////////////////////
    internal override byte[] Encrypt(byte[] data, Type encryptionType)
    {
        // для всех типов контейнеров
        if (culture == null)
            throw new InvalidOperationException();

        // получить параметры шифрования по паролю
        AlgorithmIdentifier parameters = 
            culture.PasswordParameters(rand);

        // тип шифрования по умолчанию
        if (encryptionType == null && parameters == null)
            encryptionType = typeof(EnvelopedData);

        // тип шифрования по умолчанию
        if (encryptionType == null && parameters != null)
            encryptionType = typeof(EncryptedData);

        // для всех типов контейнеров
        if (password == null) 
            throw new UnauthorizedAccessException();

        // This format needs password parameters even when the caller names it explicitly. The
        // input must be a DER-encoded PrivateKeyInfo.
        if (encryptionType == typeof(EncryptedPrivateKeyInfo)) 
        {
            // зашифровать данные
            if (parameters == null) throw new InvalidOperationException();
            PrivateKeyInfo privateKeyInfo = new PrivateKeyInfo(Encodable.Decode(data));
            return CMS.EncryptPrivateKey(factory, password, parameters, privateKeyInfo).Encoded;
        }

        // Content-cipher, key-derivation and key-wrap parameters are each drawn fresh from the
        // culture with rand. No unprotected attributes are added.
        if (encryptionType == typeof(EnvelopedData)) 
        {
            // зашифровать данные
            AlgorithmIdentifier cipherParameters = culture.CipherParameters (rand);
            AlgorithmIdentifier deriveParameters = culture.KeyDeriveParameters(rand);
            AlgorithmIdentifier encryptParameters = culture.KeyWrapParameters (rand);
            // Fixed content-type identifier written into the encrypted content info.
            string dataType = "1.2.840.113549.1.7.1";
            return CMS.Encrypt(factory, rand, password, cipherParameters, deriveParameters, encryptParameters, 
                dataType, data, null).Encoded;
        }

        // Uses the culture's password parameters when present, otherwise the culture's parameters
        // for the fixed algorithm identifier below.
        if (encryptionType == typeof(EncryptedData)) 
        {
            // зашифровать данные
            AlgorithmIdentifier cipherParameters = (parameters != null) ? parameters : 
                culture.AlgorithmParameters("1.2.840.113549.1.5.13", rand);
            string dataType = "1.2.840.113549.1.7.1";
            return CMS.Encrypt(factory, password, cipherParameters, dataType, data).Encoded;
        }

        // неподдерживаемый тип
        return null;
    }
    /// <summary>
    /// Each branch sets encryptor before returning. The delegates read the password field when they
    /// run, so a password set later is the one used for re-encryption.
    /// </summary>
    internal override byte[] Decrypt(byte[] data, Type encryptionType, out PfxEncryptor encryptor)
    {
        // для всех типов контейнеров 
        if (password == null)
            throw new UnauthorizedAccessException();

        if (encryptionType == typeof(EncryptedPrivateKeyInfo))
        { 
            // зашифрованная личная информация
            EncryptedPrivateKeyInfo encryptedPrivateKeyInfo = 
                new EncryptedPrivateKeyInfo(Encodable.Decode(data));

            // функция шифрования ключа
            AlgorithmIdentifier cipherParameters = encryptedPrivateKeyInfo.EncryptionAlgorithm;
            // Re-encryption reuses the EncryptionAlgorithm read from the input, so the rewritten
            // key keeps its original scheme and parameters.
            encryptor = new PfxEncryptor(delegate (byte[] decryptedData)
            {
                // вернуть зашифрованные данные
                PrivateKeyInfo privateKeyInfo = new PrivateKeyInfo(Encodable.Decode(decryptedData));
                return CMS.EncryptPrivateKey(factory, password, cipherParameters, privateKeyInfo).Encoded;
            });

            // расшифровать данные
            return CMS.DecryptPrivateKey(factory, password, encryptedPrivateKeyInfo).Encoded;
        }

        // Only the first entry in RecipientInfos is read, and it is taken as a password recipient.
        if (encryptionType == typeof(EnvelopedData)) 
        {
            // зашифрованная информация
            EnvelopedData envelopedData = new EnvelopedData(Encodable.Decode(data));

            // список получателей
            RecipientInfos recipientInfos = envelopedData.RecipientInfos;

            // получатели по паролю
            PasswordRecipientInfo passwordRecipientInfo = 
                new PasswordRecipientInfo(recipientInfos[0]);

            // параметры шифрования
            AlgorithmIdentifier deriveParameters = passwordRecipientInfo.KeyDerivationAlgorithm;
            AlgorithmIdentifier encryptParameters = passwordRecipientInfo.KeyEncryptionAlgorithm;

            EncryptedContentInfo encryptedContentInfo = envelopedData.EncryptedContentInfo;
            AlgorithmIdentifier cipherParameters = encryptedContentInfo.ContentEncryptionAlgorithm;
            // The unprotected attributes and content type are captured so that re-encryption
            // writes them back unchanged.
            Attributes unprotectedAttrs = envelopedData.UnprotectedAttrs;

            string dataType = encryptedContentInfo.ContentType.Value;
            // Re-encryption reuses the input's content, derivation and wrap parameters but needs
            // rand for new random values, so it refuses to run without a culture.
            encryptor = new PfxEncryptor(delegate (byte[] decryptedData)
            {
                // вернуть зашифрованные данные
                if (culture == null) throw new InvalidOperationException();
                return CMS.Encrypt(factory, rand, password, cipherParameters, deriveParameters, encryptParameters, 
                    dataType, decryptedData, unprotectedAttrs).Encoded;
            });

            // расшифровать данные
            string type; return CMS.Decrypt(factory, password, 0, 
                envelopedData, out type);
        }

        if (encryptionType == typeof(EncryptedData)) 
        {
            // зашифрованная информация
            EncryptedData encryptedData = new EncryptedData(Encodable.Decode(data));

            // тип и содержимое контента
            EncryptedContentInfo encryptedContentInfo = encryptedData.EncryptedContentInfo;

            // параметры шифрования
            AlgorithmIdentifier cipherParameters = encryptedContentInfo.ContentEncryptionAlgorithm;
            string dataType = encryptedContentInfo.ContentType.Value;
            // Re-encryption uses the input's cipher parameters and content type, with the current
            // password.
            encryptor = new PfxEncryptor(delegate (byte[] decryptedData)
            {
                // вернуть зашифрованные данные
                return CMS.Encrypt(factory, password, cipherParameters, dataType, decryptedData).Encoded;
            });

            // расшифровать данные
            string type; return CMS.Decrypt(factory, password, 
                encryptedContentInfo, out type);
        }

        // неподдерживаемый тип
        encryptor = null; return null;
    }
    }
}
