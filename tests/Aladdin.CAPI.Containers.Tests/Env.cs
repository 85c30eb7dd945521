/*
 * Shared setup for the container tests: one environment loaded from the store config, plus
 * helpers. The helpers create a container file in the temp folder, fill it with a key pair and
 * certificate, replace the certificate, reopen it with a password, and check that a key pair signs
 * and verifies. Each helper opens the container itself and disposes of it before the next step.
 */
using System;
using System.IO;
using Aladdin.ASN1.ISO;
using Xunit;

namespace Aladdin.CAPI.Containers.Tests
{
    // The environment comes from the shipped config; the providers are made as the container
    // tools (012, 074) make them, over the environment's factories.
    static class Env
    {
        /// <summary>
        /// Created once for all tests, from the config in the current directory, with no log.
        /// </summary>
        public static readonly ICryptoEnvironment Environment = new CryptoEnvironment(Path.GetFullPath("Aladdin.CAPI.Store.config"), null);

        public static IFactory Factories { get { return Environment.Factories; } }

        public const string RSA = "1.2.840.113549.1.1.1";

        /// <summary>
        /// Each call gets a fresh temp path with the given extension. A non-null data file is
        /// copied there first; otherwise the store is asked about a path where no file exists yet.
        /// </summary>
        public static ContainerInfo NewContainer(IProvider provider, string extension, string data)
        {
            string path = Path.Combine(Path.GetTempPath(), "capi-" + Guid.NewGuid().ToString("N") + extension);
            if (data != null) File.Copy(data, path);

            return provider.GetStore(path).GetContainerInfo(path);
        }
        // the -gen job of the container tool: a key pair with its self-signed certificate
        public static void Generate(ContainerInfo info, string password, KeyUsage usage)
        {
            Generate(info, password, RSA, usage);
        }
        /// <summary>
        /// Validity runs one year from now, with subject CN=Test and no key flags.
        /// </summary>
        public static void Generate(ContainerInfo info, string password, string keyOID, KeyUsage usage)
        {
            DateTime now = DateTime.Now;
            ContainerUtils.GenerateKeyPair(Environment, info, new PasswordAuthentication(password), keyOID, usage,
                KeyFlags.None, PKI.EncodeDistinguishedName("CN=Test"), now, now.AddYears(1));
        }
        // the -writecert job of the container tool: a new certificate for the key already there
        public static string WriteCertificate(ContainerInfo info, string password, string subject)
        {
            Certificate certificate;
            using (Container container = Open(info, password))
            {
                // The first identifier returned for KeyUsage.none is taken as the container's key.
                byte[] keyID = container.GetKeyIDs(KeyUsage.none)[0]; IPublicKey publicKey = container.GetPublicKey(keyID);
                string keyOID = publicKey.KeyFactory.Oid; DateTime now = DateTime.Now;
                // The new certificate keeps the old certificate's key usage and signs with the
                // parameters of the key's own culture.
                certificate = PKI.CreateSelfSignedCertificate(Factories, Rand.Instance, Rand.Generate(Rand.Instance, 63),
                    PKI.EncodeDistinguishedName(subject), publicKey, now, now.AddYears(1), container.GetCertificate(keyID).KeyUsage,
                    null, Environment.Culture(keyOID).SignParameters(keyOID, Rand.Instance), container.GetPrivateKey(keyID));
            }
            // The container is closed before SetCertificate, which opens it again with the
            // password.
            ContainerUtils.SetCertificate(Environment, info, new PasswordAuthentication(password), certificate);

            using (Container container = Open(info, password))
            {
                // The subject is read back from the stored certificate as X509Certificate2 formats
                // it.
                return new System.Security.Cryptography.X509Certificates.X509Certificate2(
                    container.GetCertificate(container.GetKeyIDs(KeyUsage.none)[0]).Encoded).Subject;
            }
        }
        public static Container Open(ContainerInfo info, string password)
        {
            return info.Store.OpenContainer(info, FileAccess.ReadWrite, new PasswordAuthentication(password));
        }
        // the key pair behind a key identifier: the private key signs what the certificate's key verifies
        public static void AssertKeyPair(Container container, byte[] keyID)
        {
            IPrivateKey privateKey = container.GetPrivateKey(keyID); Certificate certificate = container.GetCertificate(keyID);
            string keyOID = certificate.PublicKeyInfo.Algorithm.Algorithm.Value;
            // The signature parameters come from the culture of the certificate's key OID.
            AlgorithmIdentifier sign = Environment.Culture(keyOID).SignParameters(keyOID, Rand.Instance);
            ISignData signer = (ISignData)Factories.CreateAlgorithm(sign, typeof(ISignData));
            IVerifyData verifier = (IVerifyData)Factories.CreateAlgorithm(sign, typeof(IVerifyData));
            byte[] data = new byte[] { 1, 2, 3 };
            // Signs three bytes with the private key and verifies them with the certificate's
            // public key; success means the two form a pair.
            byte[] signature = Crypto.SignData(signer, privateKey, Rand.Instance, data, 0, data.Length);
            Assert.True(Crypto.VerifyData(verifier, certificate.PublicKey, data, 0, data.Length, signature));
        }
    }
}
