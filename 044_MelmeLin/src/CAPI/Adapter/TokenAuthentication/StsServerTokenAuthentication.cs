/*
 * Runs the server half of the challenge-response. GenerateEncryptRandom draws 32 random bytes,
 * encrypts them to the authenticator certificate, and seals their plain Base64 form in a server
 * context. That context is serialized, hybrid-encrypted with the server certificate's RSA key and
 * AES, signed with RSA-SHA1, and travels to the client and back. VerifyRandom checks the client's
 * signature over its random, unseals the context, and compares the stored random with the echoed
 * one. It then records the random in a process-wide set, so each challenge is accepted once. Apart
 * from that set, the server holds no state between the two calls.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using MelmeLin.Common;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.Common.Exceptions;
using MelmeLin.CAPI.Adapter.Localization;

using Aladdin.CAPI;
using Aladdin.ASN1.ISO;

using log4net;
using Aladdin.ASN1;
using ILog = log4net.ILog;
using CipherMode = System.Security.Cryptography.CipherMode;
using CryptographicException = System.Security.Cryptography.CryptographicException;

namespace MelmeLin.CAPI.Adapter.TokenAuthentication
{
    public class StsServerTokenAuthentication : IStsServerTokenAuthentication
    {
        /// <summary>
        /// Supplies the cultures that map a key OID to algorithms and sign parameters. It also
        /// supplies the default factory.
        /// </summary>
        protected readonly ICryptoEnvironment Environment;
        /// <summary>
        /// Server certificate whose RSA key pair both encrypts and signs the server context. Its
        /// private key must be available.
        /// </summary>
        readonly X509Certificate2 m_certificate;
        /// <summary>
        /// Authenticator certificate built with the factory chosen in the constructor. Challenges
        /// are encrypted to it and client signatures are checked against its public key.
        /// </summary>
        readonly Certificate m_authenticator;
        readonly string m_providerName;

        readonly IFactory m_factory;

        private static readonly ILog logger = LogManager.GetLogger(typeof(StsServerTokenAuthentication));

        // Challenges already accepted once; a sealed context is valid for a single verification.
        private static readonly HashSet<string> s_usedRandoms = new HashSet<string>();

        public StsServerTokenAuthentication(X509Certificate2 certificate, StsAuthenticatorInfo authenticatorInfo)
        {
            logger.Debug("StsServerTokenAuthentication ctor");
            Environment = EnvironmentHelper.CurrentEnvironment;
            m_certificate = certificate;
            // A null Provider makes the Equals calls below throw, so authenticatorInfo must carry
            // a provider name.
            m_providerName = authenticatorInfo.Provider;
            logger.DebugFormat("Authenticator provider: '{0}'", m_providerName);
            // These two provider names select the GOST NortaVio factory; any other name uses the
            // environment's factories, and a null Provider throws here.
            if (m_providerName.Equals("Aladdin GOST PKCS11 Cryptographic Provider") ||
                m_providerName.Equals("NortaVio GOST R 34.10-2001 Cryptographic Service Provider"))
                m_factory = Aladdin.CAPI.GOST.NortaVio.Factory.Instance;
            else
                m_factory = Environment.Factories;
            logger.DebugFormat("StsServerTokenAuth factory: '{0}'", m_factory);
            m_authenticator = new Certificate(authenticatorInfo.Authenticator, m_factory);
        }

        public StsGetRandomResult GenerateEncryptRandom()
        {
            try
            {
                Certificate authenticator = this.m_authenticator;
                
                // The challenge is 32 bytes, which becomes a 44-character Base64 string.
                byte[] bytesRandom = new byte[32];
                Rand.Instance.Generate(bytesRandom, 0, bytesRandom.Length);
                StsContext stsContext = new StsContext();
                // The plain random is kept only inside the sealed context. The client must later
                // echo exactly this string as Random.Random.
                stsContext.SourceRandomStr = System.Convert.ToBase64String(bytesRandom);
                // The client receives the random only in encrypted form, so only the authenticator
                // key holder can recover it.
                string randomStr = System.Convert.ToBase64String(EncryptData(authenticator, bytesRandom));

                StsGetRandomResult result = new StsGetRandomResult
                {
                    EncryptRandomStr = randomStr,
                    ServerContext = this.EncryptContext(stsContext),
                    PublicAuthenticator = authenticator.Encoded,
                    AuthenticatorProvider = m_providerName
                };
                return result;
            }
            catch (Exception ex)
            {
                throw new StsTokenAuthenticationException(StsTokenAuthenticationException.E_EAP_TOKEN_AUTH_SERVER_GENERATE_RANDOM, ex);
            }
        }

        public bool VerifyRandom(StsRandomClientResponse clientResponse)
        {
            try
            {
                logger.Debug(clientResponse != null ? "Server VerifyRandom <- StsRandomClientResponse: " + clientResponse : "Server VerifyRandom <- StsRandomClientResponse NULL");
                Certificate authenticator = this.m_authenticator;
                IPublicKey publicKey = authenticator.PublicKey;
                // The authenticator key's OID selects the culture, and the culture supplies the
                // signature parameters used for verification.
                String oid = authenticator.PublicKey.KeyFactory.Oid;
                ICulture culture = Environment.Culture(oid);
                IFactory factory = m_factory;
                IRand rand = Aladdin.CAPI.Rand.Instance;             
                AlgorithmIdentifier parameters = culture.SignParameters(oid, rand);

                // The signature covers the UTF-8 bytes of Random.ToString(). The client must sign
                // that exact text, and any difference in its formatting makes verification fail.
                string publicRandomStr = clientResponse.Random.ToString();
                logger.Debug("Server VerifyRandom <- Client random XmlSerialization: " + publicRandomStr);
                byte[] dataBytes = Encoding.UTF8.GetBytes(publicRandomStr);
                byte[] signBytes = System.Convert.FromBase64String(clientResponse.ClientSign);

                // A bad signature throws, and the catch below wraps it. A mismatched random, by
                // contrast, returns false.
                if (!VerifyData(factory, publicKey, parameters, dataBytes, signBytes))
                    throw new Exception(Messages.StsServerTokenAuthentication_DataIsCompromised);

                // DecryptContext first checks the server's own signature on the context, so a
                // context the client has altered throws before it is decrypted.
                StsContext stsContext = this.DecryptContext(clientResponse.ServerContext);
                if (stsContext.SourceRandomStr != clientResponse.Random.Random)
                    return false;
                // The set is static and shared by all instances and threads, so every access is
                // locked.
                lock (s_usedRandoms)
                {
                    // Add returns false when the random is already present, so replaying an
                    // accepted response yields false.
                    return s_usedRandoms.Add(stsContext.SourceRandomStr);
                }
            }
            catch (Exception ex)
            {
                throw new StsTokenAuthenticationException(StsTokenAuthenticationException.E_EAP_TOKEN_AUTH_SERVER_DATA_VERIFICATION, ex);
            }
        }

        /// <summary>
        /// Output layout: 4-byte key length and 4-byte IV length in machine byte order, then the
        /// RSA-encrypted AES key, the IV, and the AES-256-CBC ciphertext. For a 2048-bit RSA key,
        /// the encrypted key is 256 bytes and the IV 16 bytes, so the ciphertext starts at offset
        /// 8+256+16 = 280. Decrypt parses exactly this layout.
        /// </summary>
        protected byte[] Encrypt(byte[] data)
        {
            RSACryptoServiceProvider rsaKeyServer = m_certificate.PublicKey.Key as RSACryptoServiceProvider;

            if (rsaKeyServer == null)
            {
                throw new Exception("Private key not found.");
            }

            using (AesManaged aesKeyClient = new AesManaged())
            {
                aesKeyClient.KeySize = 256;
                aesKeyClient.BlockSize = 128;
                aesKeyClient.Mode = CipherMode.CBC;

                using (var encryptor = aesKeyClient.CreateEncryptor())
                {
                    // Обмен ключами (ассиметричное шифрование)
                    RSAPKCS1KeyExchangeFormatter keyFormatter = new RSAPKCS1KeyExchangeFormatter(rsaKeyServer);
                    // The AES key generated for this call is wrapped with RSA PKCS#1 v1.5. The
                    // encryptor above uses the same key object, so both steps agree.
                    byte[] keyEncrypted = keyFormatter.CreateKeyExchange(aesKeyClient.Key, aesKeyClient.GetType());

                    // Длины для обменного ключа и IV
                    byte[] lenKey = BitConverter.GetBytes(keyEncrypted.Length);
                    byte[] lenIV = BitConverter.GetBytes(aesKeyClient.IV.Length);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        ms.Write(lenKey, 0, 4);
                        ms.Write(lenIV, 0, 4);
                        ms.Write(keyEncrypted, 0, keyEncrypted.Length);
                        ms.Write(aesKeyClient.IV, 0, aesKeyClient.IV.Length);

                        using (var transform = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                        {
                            transform.Write(data, 0, data.Length);
                            // Flushing writes the final padded block. Without it, the last partial
                            // block of data would be missing from ms.
                            transform.FlushFinalBlock();
                            transform.Close();
                        }

                        byte[] encryptedBytes = ms.ToArray();
                        return encryptedBytes;
                    }

                }
            }
        }

        protected byte[] Decrypt(byte[] encryptedData)
        {
            RSACryptoServiceProvider rsaPrivateKeyServer = m_certificate.PrivateKey as RSACryptoServiceProvider;

            if (rsaPrivateKeyServer == null)
            {
                throw new Exception("Private key not found.");
            }

            using (AesManaged aesKeyClient = new AesManaged())
            {
                aesKeyClient.KeySize = 256;
                aesKeyClient.BlockSize = 128;
                aesKeyClient.Mode = CipherMode.CBC;

                //Считывание длин ключа и IV_массива
                if (encryptedData.Length < 8)
                    throw new CryptographicException("Invalid encrypted data.");

                // Reads the two 4-byte length prefixes written by Encrypt.
                byte[] lenKey = encryptedData.Take(4).ToArray();
                byte[] lenIV = encryptedData.Skip(4).Take(4).ToArray();

                int lK = BitConverter.ToInt32(lenKey, 0);
                int lI = BitConverter.ToInt32(lenIV, 0);
                // The sum is taken as long so that huge lengths cannot wrap around. For example,
                // lK = int.MaxValue and lI = 1 would overflow int and slip past the bound check.
                if (lK < 0 || lI < 0 || (long)lK + lI + 8 > encryptedData.Length)
                    throw new CryptographicException("Invalid encrypted data.");

                // The AES ciphertext starts after the 8-byte header, the wrapped key and the IV.
                int dataStart = lK + lI + 8;
                int dataLen = encryptedData.Length - dataStart;

                // Получение ключа и IV_массива
                byte[] rKey = encryptedData.Skip(8).Take(lK).ToArray();
                // Both slices stay within the array because of the bound check above.
                byte[] rIV = encryptedData.Skip(8 + lK).Take(lI).ToArray();

                // Дешифрование ключа с помощью закрытого RSA-ключа
                byte[] pKey = rsaPrivateKeyServer.Decrypt(rKey, false);

                // Дешифратор на базе класса AesManaged 
                using (var transform = aesKeyClient.CreateDecryptor(pKey, rIV))
                {
                    // ms receives the decrypted bytes. If the key or padding is wrong,
                    // FlushFinalBlock typically throws a CryptographicException.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Используем CryptoStream для записи в поток памяти
                        using (var cryptoStream = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(encryptedData, dataStart, dataLen);
                            cryptoStream.FlushFinalBlock();
                            cryptoStream.Close();
                        }

                        // Возвращаем расшифрованные данные
                        return ms.ToArray();
                    }

                }
            }
        }

        /// <summary>
        /// Sealed form is Base64 of the encrypted context followed directly by an RSA-SHA1
        /// signature over those encrypted bytes. The signature length equals the RSA key size in
        /// bytes, and DecryptContext uses that fact to split the two parts.
        /// </summary>
        protected string EncryptContext(StsContext context)
        {
            byte[] contextBytes = BinarySerializationHelpers.Serialize(context);
            byte[] encryptedContextBytes = Encrypt(contextBytes);

            RSACryptoServiceProvider rsaPrivateKeyServer = GetServerPrivateKey();
            byte[] signature;
            using (SHA1CryptoServiceProvider hash = new SHA1CryptoServiceProvider())
            {
                signature = rsaPrivateKeyServer.SignData(encryptedContextBytes, hash);
            }

            byte[] sealedBytes = new byte[encryptedContextBytes.Length + signature.Length];
            Buffer.BlockCopy(encryptedContextBytes, 0, sealedBytes, 0, encryptedContextBytes.Length);
            Buffer.BlockCopy(signature, 0, sealedBytes, encryptedContextBytes.Length, signature.Length);
            return System.Convert.ToBase64String(sealedBytes);
        }

        protected StsContext DecryptContext(string contextStr)
        {
            byte[] sealedBytes = System.Convert.FromBase64String(contextStr);

            RSACryptoServiceProvider rsaPrivateKeyServer = GetServerPrivateKey();
            // A 2048-bit key gives a 256-byte signature, taken from the end of the decoded bytes.
            int signatureLength = rsaPrivateKeyServer.KeySize / 8;
            // Requires at least one byte before the signature. A shorter input cannot hold an
            // encrypted context.
            if (sealedBytes.Length <= signatureLength)
                throw new CryptographicException("Invalid server context.");

            byte[] encryptedContextBytes = new byte[sealedBytes.Length - signatureLength];
            byte[] signature = new byte[signatureLength];
            Buffer.BlockCopy(sealedBytes, 0, encryptedContextBytes, 0, encryptedContextBytes.Length);
            Buffer.BlockCopy(sealedBytes, encryptedContextBytes.Length, signature, 0, signatureLength);

            bool valid;
            using (SHA1CryptoServiceProvider hash = new SHA1CryptoServiceProvider())
            {
                // The signature is verified before decryption, so altered ciphertext is rejected
                // without ever being decrypted.
                valid = rsaPrivateKeyServer.VerifyData(encryptedContextBytes, hash, signature);
            }
            if (!valid)
                throw new CryptographicException("Invalid server context signature.");

            // Reverses EncryptContext: decrypt with the server private key, then deserialize the
            // StsContext.
            return BinarySerializationHelpers.Deserialize<StsContext>(Decrypt(encryptedContextBytes));
        }

        /// <summary>
        /// Returns the server certificate's private key as an RSA provider and throws if it is
        /// missing or not of that type.
        /// </summary>
        private RSACryptoServiceProvider GetServerPrivateKey()
        {
            RSACryptoServiceProvider rsaPrivateKeyServer = m_certificate.PrivateKey as RSACryptoServiceProvider;
            if (rsaPrivateKeyServer == null)
            {
                throw new Exception("Private key not found.");
            }
            return rsaPrivateKeyServer;
        }

        /// <summary>
        /// The culture comes from the certificate's own key OID. The result is the encoded form of
        /// the encrypted structure, which GenerateEncryptRandom then Base64-encodes.
        /// </summary>
        protected byte[] EncryptData(Certificate certificate, byte[] data)
        {
            var rand = Aladdin.CAPI.Rand.Instance;
            var culture = (Environment.Culture(certificate.PublicKey.KeyFactory.Oid));
            return Aladdin.CAPI.Culture.Encrypt(m_factory, culture, rand, certificate, "1.2.840.113549.1.7.1", data, null).Encoded;
        }

        /// <summary>
        /// Creates the verify algorithm from the culture's sign parameters and checks the signature
        /// against the whole data array.
        /// </summary>
        protected bool VerifyData(IFactory factory, IPublicKey publicKey,
            AlgorithmIdentifier parameters, byte[] data, byte[] signature)
        {
            var vAlg = (IVerifyData)factory.CreateAlgorithm(parameters, typeof(IVerifyData));
            return Crypto.VerifyData(vAlg, publicKey, data, 0, data.Length, signature);
        }

    }
}
