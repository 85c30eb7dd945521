/*
 * Drives the ContainerUtils workflows end to end on temporary files. The tests generate a key pair
 * with a self-signed certificate, import a key pair from a PKCS#12 into a PBE container, replace a
 * certificate, and build certificate requests. All tests share one CryptoEnvironment and the
 * Generate helper, which fixes the password "pass" that later calls must repeat. One request is
 * checked by running openssl on it.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Aladdin.CAPI.Environment.Tests
{
    // The container workflows over the PKCS#12 and PBE file containers, with the environment
    // loaded from the shipped config.
    public class ContainerUtilsTests
    {
        const string RSA = "1.2.840.113549.1.1.1", GOST = "1.2.643.2.2.19";
        const KeyUsage Usage = KeyUsage.digitalSignature | KeyUsage.keyEncipherment;

        /// <summary>
        /// Built once for the class from the store config; it supplies the factories for the
        /// providers and the cultures for the key OIDs.
        /// </summary>
        static readonly CryptoEnvironment Environment = new CryptoEnvironment(CryptoEnvironmentTests.StoreConfig);

        /// <summary>
        /// The same path names both the store and the container in it.
        /// </summary>
        static ContainerInfo Open(IProvider provider, string path)
        {
            return provider.GetStore(path).GetContainerInfo(path);
        }
        static string Temp(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "capi-" + Guid.NewGuid().ToString("N") + extension);
        }
        /// <summary>
        /// Creates a PKCS#12 container at path, or at a new temporary .pfx when path is null. The
        /// key pair is of keyOID (RSA by default) with both usages, and its certificate is valid
        /// from now for one year. Callers reopen the returned info.
        /// </summary>
        static ContainerInfo Generate(string subject, string keyOID = RSA, string path = null)
        {
            ContainerInfo info = Open(new PKCS12.Provider(Environment.Factories), path ?? Temp(".pfx"));
            ContainerUtils.GenerateKeyPair(Environment, info, new PasswordAuthentication("pass"), keyOID, Usage,
                KeyFlags.None, PKI.EncodeDistinguishedName(subject), DateTime.Now, DateTime.Now.AddYears(1));
            return info;
        }

        [Fact]
        public void GenerateKeyPairWritesSelfSignedCertificate()
        {
            ContainerInfo info = Generate("CN=Generated");

            // No authentication is passed, so the certificate list is expected to be readable
            // without the password.
            Certificate certificate = Crypto.EnumerateCertificates(info, KeyUsage.digitalSignature, null)[0];
            Assert.Equal("CN=Generated", certificate.SubjectName);
            Assert.Equal(certificate.SubjectName, certificate.IssuerName);
        }

        [Fact]
        public void ImportKeyPairCopiesKeysAndCertificate()
        {
            ContainerInfo from = Generate("CN=Imported");
            // This overload authenticates and also returns the IDs of the listed keys; the first
            // one names the pair to copy.
            Certificate certificate = Crypto.EnumerateCertificates(from, Usage, new PasswordAuthentication("pass"), out byte[][] keyIDs)[0];

            // The target is a PBE container with its own password, "other", which the check below
            // opens with.
            ContainerInfo to = Open(new PBE.Provider(Environment.Factories), Temp(".pbe"));
            byte[] keyID = ContainerUtils.ImportKeyPair(Environment, to, new PasswordAuthentication("other"), KeyFlags.None,
                from, new PasswordAuthentication("pass"), keyIDs[0]);

            using (Container container = to.Store.OpenContainer(to, FileAccess.Read, new PasswordAuthentication("other")))
            {
                Assert.Equal(certificate, container.GetCertificate(keyID));
                Assert.NotNull(container.GetPrivateKey(keyID));
            }
        }

        [Fact]
        public void SetCertificateReplacesTheKeysCertificate()
        {
            ContainerInfo info = Generate("CN=Old");
            Certificate old = Crypto.EnumerateCertificates(info, Usage, null)[0];

            // a new certificate for the same public key, signed by another key pair
            ContainerInfo issuer = Generate("CN=Issuer");
            Certificate replacement;
            using (Container container = issuer.Store.OpenContainer(issuer, FileAccess.Read, new PasswordAuthentication("pass")))
            {
                byte[] issuerID = container.GetKeyIDs(KeyUsage.none)[0];
                // The public key and usage come from the old certificate, and the signature from
                // the issuer's private key with the RSA culture's sign parameters. The subject
                // becomes CN=New.
                replacement = PKI.CreateCertificate(Environment.Factories, Rand.Instance,
                    PKI.EncodeDistinguishedName("CN=Issuer"), Rand.Generate(Rand.Instance, 63), PKI.EncodeDistinguishedName("CN=New"),
                    old.PublicKey, Usage, DateTime.Now, DateTime.Now.AddYears(1), null,
                    Environment.Culture(RSA).SignParameters(RSA, Rand.Instance), container.GetPrivateKey(issuerID));
            }
            ContainerUtils.SetCertificate(Environment, info, new PasswordAuthentication("pass"), replacement);

            Assert.Equal("CN=New", Crypto.EnumerateCertificates(info, Usage, null)[0].SubjectName);
        }

        [Fact]
        public void CertificateRequestVerifiesWithOpenssl()
        {
            ContainerInfo info = Generate("CN=Request, O=Test");
            Certificate certificate = Crypto.EnumerateCertificates(info, Usage, null)[0];

            CertificateRequest request = ContainerUtils.CreateCertificateRequest(
                Environment, info, new PasswordAuthentication("pass"), certificate);

            string file = Path.GetTempFileName(); File.WriteAllBytes(file, request.Encoded);
            // openssl verifies the request's signature with the public key the request carries.
            // Both output streams are joined, so the checks do not depend on which stream holds
            // the result.
            var process = Process.Start(new ProcessStartInfo("openssl", "req -inform DER -in " + file + " -noout -verify -subject")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();

            Assert.True(process.ExitCode == 0, output);
            Assert.Contains("verify OK", output, StringComparison.OrdinalIgnoreCase);
            Assert.Contains("CN = Request", output);
        }
    
        [Fact]
        public void CertificateRequestReadsTheContainerWithTheKeysCulture()
        {
            // a GOST PKCS#12 container opened by a new provider, as each run of the container tool does
            string path = Temp(".pfx"); Generate("CN=Gost", GOST, path);
            // A second provider instance, not the one Generate used, reads the file.
            ContainerInfo info = Open(new PKCS12.Provider(Environment.Factories), path);
            Certificate certificate = Crypto.EnumerateCertificates(info, Usage, null)[0];

            CertificateRequest request = ContainerUtils.CreateCertificateRequest(
                Environment, info, new PasswordAuthentication("pass"), certificate);

            Assert.Equal(certificate.PublicKeyInfo.Encoded, request.PublicKeyInfo.Encoded);
        }
    }
}
