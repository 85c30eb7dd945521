using System;
using System.Diagnostics;
using System.IO;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Xunit;

namespace Aladdin.CAPI.Containers.Tests
{
    public class Pkcs12Tests
    {
        static readonly IFactory Factories = new Factories(new ANSI.Factory());

        const KeyUsage Usage = KeyUsage.digitalSignature | KeyUsage.keyEncipherment;

        static ContainerInfo NewContainer(string data)
        {
            string path = Path.Combine(Path.GetTempPath(), "pfx-" + Guid.NewGuid().ToString("N") + ".p12");
            if (data != null) File.Copy(data, path);

            IProvider provider = new PKCS12.Provider(Factories);
            return provider.GetStore(path).GetContainerInfo(path);
        }
        static void Generate(ContainerInfo info, Authentication auth, KeyUsage usage)
        {
            ICulture culture = ANSI.Culture.Instance; IRand rand = Rand.Instance;
            bool created; Container container = Container.Create(info, auth, out created);
            using (container)
            {
                IPublicKey publicKey; IPrivateKey privateKey;
                byte[] keyID = Crypto.GenerateKeyPair(info.Store.Provider.Factory, culture.KeyParameters("1.2.840.113549.1.1.1", usage),
                    usage, KeyFlags.None, container, out publicKey, out privateKey);
                Certificate certificate = PKI.CreateSelfSignedCertificate(privateKey.Provider.Factory, rand, Rand.Generate(rand, 63),
                    PKI.EncodeDistinguishedName("CN=Test"), publicKey, DateTime.Now, DateTime.Now.AddYears(1), usage, null,
                    culture.SignParameters("1.2.840.113549.1.1.1", rand), privateKey);
                container.SetCertificate(keyID, certificate);
            }
        }
        static Container Open(ContainerInfo info, string password)
        {
            return info.Store.OpenContainer(info, FileAccess.ReadWrite, new PasswordAuthentication(password));
        }
        // the key pair behind a key identifier: the private key signs what the certificate's key verifies
        static void AssertKeyPair(Container container, byte[] keyID)
        {
            IPrivateKey privateKey = container.GetPrivateKey(keyID); Certificate certificate = container.GetCertificate(keyID);
            AlgorithmIdentifier sign = ANSI.Culture.Instance.SignParameters("1.2.840.113549.1.1.1", Rand.Instance);
            ISignData signer = (ISignData)Factories.CreateAlgorithm(sign, typeof(ISignData));
            IVerifyData verifier = (IVerifyData)Factories.CreateAlgorithm(sign, typeof(IVerifyData));
            byte[] data = new byte[] { 1, 2, 3 };
            byte[] signature = Crypto.SignData(signer, privateKey, Rand.Instance, data, 0, data.Length);
            Assert.True(Crypto.VerifyData(verifier, certificate.PublicKey, data, 0, data.Length, signature));
        }
        static string OpensslRead(ContainerInfo info, string password)
        {
            var start = new ProcessStartInfo("openssl", "pkcs12 -nodes -passin pass:" + password + " -in \"" + info.UniqueName + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd(); process.WaitForExit();
                Assert.True(process.ExitCode == 0, process.StandardError.ReadToEnd()); return output;
            }
        }

        [Fact]
        public void KeyPairIsStoredListedByUsageAndDeleted()
        {
            ContainerInfo info = NewContainer(null);
            Generate(info, new PasswordAuthentication("secret"), Usage);

            byte[] keyID;
            using (Container container = Open(info, "secret"))
            {
                keyID = Assert.Single(container.GetKeyIDs(KeyUsage.digitalSignature));
                Assert.Empty(container.GetKeyIDs(KeyUsage.keyAgreement));
                AssertKeyPair(container, keyID);
                container.DeleteKeyPair(keyID);
            }
            using (Container container = Open(info, "secret"))
            {
                Assert.Empty(container.GetKeyIDs(KeyUsage.none));
            }
        }

        [Fact]
        public void OpensslReadsCreatedContainer()
        {
            ContainerInfo info = NewContainer(null);
            Generate(info, new PasswordAuthentication("secret"), Usage);

            string output = OpensslRead(info, "secret");
            Assert.Contains("BEGIN PRIVATE KEY", output); Assert.Contains("subject=CN = Test", output);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            ContainerInfo info = NewContainer("Data/openssl.p12");
            using (Container container = Open(info, "wrong"))
            {
                Assert.Throws<AuthenticationException>(() => container.Authenticate());
            }
        }

        [Fact]
        public void OpensslContainerTakesKeyPairAndLosesItsOwn()
        {
            // made by: openssl pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -passout pass:test
            ContainerInfo info = NewContainer("Data/openssl.p12");
            Generate(info, new PasswordAuthentication("test"), KeyUsage.keyAgreement);

            using (Container container = Open(info, "test"))
            {
                byte[] keyID = Assert.Single(container.GetKeyIDs(KeyUsage.digitalSignature));
                AssertKeyPair(container, keyID);
                container.DeleteKeyPair(keyID);
            }
            using (Container container = Open(info, "test"))
            {
                Assert.Single(container.GetKeyIDs(KeyUsage.none));
            }
            string output = OpensslRead(info, "test");
            Assert.Contains("subject=CN = Test", output); Assert.DoesNotContain("CN = openssl", output);
        }
    }
}
