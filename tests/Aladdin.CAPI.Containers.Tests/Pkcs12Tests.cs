/*
 * These tests drive the PKCS#12 container provider through the shared Env helpers: they create or
 * copy a container file, generate key pairs, open the file with a password, list key IDs by usage
 * and delete pairs. Files written here are checked by running openssl on them, and openssl's own
 * file is changed and read back. OpensslRead needs an openssl executable on the path. The last
 * test checks that a signed container refuses changes until the signer's own key pair is given.
 */
using System;
using System.Diagnostics;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS12;
using Aladdin.CAPI.PKCS12;
using Xunit;

namespace Aladdin.CAPI.Containers.Tests
{
    public class Pkcs12Tests
    {
        /// <summary>
        /// The generated pair gets both usages, so a digitalSignature filter finds it and a
        /// keyAgreement filter does not.
        /// </summary>
        const KeyUsage Usage = KeyUsage.digitalSignature | KeyUsage.keyEncipherment;

        /// <summary>
        /// The tests pass null or the path of the openssl fixture as data.
        /// </summary>
        static ContainerInfo NewContainer(string data)
        {
            return Env.NewContainer(new PKCS12.Provider(Env.Factories), ".p12", data);
        }
        /// <summary>
        /// The -nodes option makes openssl print the keys unencrypted. The password goes on the
        /// command line after pass:.
        /// </summary>
        static string OpensslRead(ContainerInfo info, string password)
        {
            var start = new ProcessStartInfo("openssl", "pkcs12 -nodes -passin pass:" + password + " -in \"" + info.UniqueName + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                // Standard output is read to the end before waiting for exit; waiting first could
                // block if the pipe fills.
                string output = process.StandardOutput.ReadToEnd(); process.WaitForExit();
                // A non-zero exit code fails the test, with openssl's error output as the message.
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
                // The deletion happens in the open container; reopening it shows the deletion was
                // saved.
                container.DeleteKeyPair(keyID);
            }
            using (Container container = Env.Open(info, "secret"))
            {
                // Filtering by KeyUsage.none lists every key, so an empty result means no pair is
                // left.
                Assert.Empty(container.GetKeyIDs(KeyUsage.none));
            }
        }

        [Fact]
        public void OpensslReadsCreatedContainer()
        {
            ContainerInfo info = NewContainer(null);
            Env.Generate(info, "secret", Usage);

            string output = OpensslRead(info, "secret");
            Assert.Contains("BEGIN PRIVATE KEY", output); Assert.Contains("subject=CN = Test", output);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            // The openssl fixture's password is "test", and "wrong" is refused only when
            // Authenticate is called, not when the container is opened.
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
            // The new pair gets keyAgreement only, so the digitalSignature filter below finds only
            // openssl's pair.
            Env.Generate(info, "test", KeyUsage.keyAgreement);

            using (Container container = Env.Open(info, "test"))
            {
                byte[] keyID = Assert.Single(container.GetKeyIDs(KeyUsage.digitalSignature));
                Env.AssertKeyPair(container, keyID);
                container.DeleteKeyPair(keyID);
            }
            using (Container container = Env.Open(info, "test"))
            {
                // Only the generated pair is left.
                Assert.Single(container.GetKeyIDs(KeyUsage.none));
            }
            string output = OpensslRead(info, "test");
            // openssl still reads the changed file; it shows the new certificate and no longer
            // shows the old one.
            Assert.Contains("subject=CN = Test", output); Assert.DoesNotContain("CN = openssl", output);
        }

        [Fact]
        public void SignedContainerRefusesChangesAfterFailedKeyCheck()
        {
            ContainerInfo signer = NewContainer(null), other = NewContainer(null);
            Env.Generate(signer, "secret", Usage); Env.Generate(other, "secret", Usage);

            using (Container signerContainer = Env.Open(signer, "secret"))
            using (Container otherContainer = Env.Open(other, "secret"))
            {
                byte[] signerID = signerContainer.GetKeyIDs(KeyUsage.none)[0], otherID = otherContainer.GetKeyIDs(KeyUsage.none)[0];
                IPrivateKey signerKey = signerContainer.GetPrivateKey(signerID), otherKey = otherContainer.GetPrivateKey(otherID);
                Certificate signerCertificate = signerContainer.GetCertificate(signerID), otherCertificate = otherContainer.GetCertificate(otherID);
                ICulture culture = Env.Environment.Culture(Env.RSA);

                // This builds a signed container with an empty AuthenticatedSafe, signed by the
                // signer's key and certificate.
                PFX pfx = PKCS12.Tools.CreateSignedContainer(Env.Factories, new Integer(1), new AuthenticatedSafe(new ContentInfo[0]),
                    Rand.Instance, signerKey, signerCertificate, culture.HashParameters(Rand.Instance),
                    culture.SignParameters(Env.RSA, Rand.Instance), null, null, null, null);

                // the other key's certificate is not the signer's: the key is not taken and changes stay refused
                PfxSignedEncryptedContainer encrypted = new PfxSignedEncryptedContainer(pfx, Env.Factories, culture, Rand.Instance);
                PfxSignedEnvelopedContainer enveloped = new PfxSignedEnvelopedContainer(pfx, Env.Factories, culture, Rand.Instance);
                // A pair that does not belong to the signing certificate is refused.
                Assert.ThrowsAny<Exception>(() => encrypted.SetSignedKey(otherKey, otherCertificate));
                Assert.ThrowsAny<Exception>(() => enveloped.SetSignedKey(otherKey, otherCertificate));
                // With no pair accepted, even an empty change is refused.
                Assert.Throws<UnauthorizedAccessException>(() => encrypted.AddObjects(new SafeBag[0], new bool[0]));
                Assert.Throws<UnauthorizedAccessException>(() => enveloped.AddObjects(new SafeBag[0], new bool[0]));

                // the signer's own pair is taken and signs the change
                encrypted.SetSignedKey(signerKey, signerCertificate); encrypted.AddObjects(new SafeBag[0], new bool[0]);
                // Once the signer's own pair is set, the same empty change succeeds in both kinds
                // of container.
                enveloped.SetSignedKey(signerKey, signerCertificate); enveloped.AddObjects(new SafeBag[0], new bool[0]);
            }
        }
    }
}
