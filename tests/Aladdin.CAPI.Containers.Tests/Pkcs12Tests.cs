/*
 * Checks the PKCS#12 file container against the openssl command line. Key pairs generated through
 * Env are listed by usage, checked and deleted, and the resulting file must stay readable by
 * "openssl pkcs12". Two tests start from Data/openssl.p12, which was made by openssl. One covers a
 * wrong password, the other a file whose own key pair is replaced by a generated one.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace Aladdin.CAPI.Containers.Tests
{
    public class Pkcs12Tests
    {
        const KeyUsage Usage = KeyUsage.digitalSignature | KeyUsage.keyEncipherment;

        static ContainerInfo NewContainer(string data)
        {
            return Env.NewContainer(new PKCS12.Provider(Env.Factories), ".p12", data);
        }
        /// <summary>
        /// Dumps the container with openssl, with keys unencrypted (-nodes), and returns standard
        /// output. A nonzero exit fails the test with openssl's error text as the message.
        /// </summary>
        static string OpensslRead(ContainerInfo info, string password)
        {
            var start = new ProcessStartInfo("openssl", "pkcs12 -nodes -passin pass:" + password + " -in \"" + info.UniqueName + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                // Standard output is read to the end before waiting, so the process cannot block
                // on a full pipe while the test waits for it to exit.
                string output = process.StandardOutput.ReadToEnd(); process.WaitForExit();
                Assert.True(process.ExitCode == 0, process.StandardError.ReadToEnd()); return output;
            }
        }

        [Fact]
        public void KeyPairIsStoredListedByUsageAndDeleted()
        {
            ContainerInfo info = NewContainer(null);
            Env.Generate(info, "secret", Usage);

            using (Container container = Env.Open(info, "secret"))
            {
                byte[] keyID = Assert.Single(container.GetKeyIDs(KeyUsage.digitalSignature));
                Assert.Empty(container.GetKeyIDs(KeyUsage.keyAgreement));
                Env.AssertKeyPair(container, keyID);
                container.DeleteKeyPair(keyID);
            }
            using (Container container = Env.Open(info, "secret"))
            {
                Assert.Empty(container.GetKeyIDs(KeyUsage.none));
            }
        }

        [Fact]
        public void OpensslReadsCreatedContainer()
        {
            ContainerInfo info = NewContainer(null);
            Env.Generate(info, "secret", Usage);

            string output = OpensslRead(info, "secret");
            // Env.Generate is expected to issue the certificate to CN=Test; openssl prints the
            // subject with spaces around '='.
            Assert.Contains("BEGIN PRIVATE KEY", output); Assert.Contains("subject=CN = Test", output);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            ContainerInfo info = NewContainer("Data/openssl.p12");
            using (Container container = Env.Open(info, "wrong"))
            {
                Assert.Throws<AuthenticationException>(() => container.Authenticate());
            }
        }

        [Fact]
        public void OpensslContainerTakesKeyPairAndLosesItsOwn()
        {
            // made by: openssl pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -passout pass:test
            ContainerInfo info = NewContainer("Data/openssl.p12");
            Env.Generate(info, "test", KeyUsage.keyAgreement);

            using (Container container = Env.Open(info, "test"))
            {
                // The generated pair has only keyAgreement, so the one key listed under
                // digitalSignature is openssl's own.
                byte[] keyID = Assert.Single(container.GetKeyIDs(KeyUsage.digitalSignature));
                Env.AssertKeyPair(container, keyID);
                container.DeleteKeyPair(keyID);
            }
            using (Container container = Env.Open(info, "test"))
            {
                // Only the generated pair remains, since KeyUsage.none lists keys of any usage.
                Assert.Single(container.GetKeyIDs(KeyUsage.none));
            }
            string output = OpensslRead(info, "test");
            Assert.Contains("subject=CN = Test", output); Assert.DoesNotContain("CN = openssl", output);
        }
    }
}
