/*
 * Checks the PBE file container through the shared Env helpers. Each test creates a new ".pbe"
 * container and generates a key pair with its certificate under the password "secret". It then
 * reopens the container to check listing by usage, a second key culture, certificate replacement,
 * the refusal of a key without keyEncipherment, and deletion. Every opened Container is disposed
 * by a using block before the file is opened again.
 */
using System;
using Xunit;

namespace Aladdin.CAPI.Containers.Tests
{
    public class PbeTests
    {
        /// <summary>
        /// Both usages are needed, since the provider refuses a key pair without keyEncipherment,
        /// as KeyWithoutKeyEnciphermentIsRefused shows.
        /// </summary>
        const KeyUsage Usage = KeyUsage.digitalSignature | KeyUsage.keyEncipherment;

        static ContainerInfo NewContainer()
        {
            // Passes null where the copy in the first test passes an existing container's unique
            // name.
            return Env.NewContainer(new PBE.Provider(Env.Factories), ".pbe", null);
        }

        [Fact]
        public void KeyPairWithCertificateOpensWithItsPassword()
        {
            ContainerInfo info = NewContainer();
            Env.Generate(info, "secret", Usage);

            using (Container container = Env.Open(info, "secret"))
            {
                byte[] keyID = Assert.Single(container.GetKeyIDs(KeyUsage.keyEncipherment));
                Env.AssertKeyPair(container, keyID);
            }
            // a copy, so that the software stores' password cache does not hold the right password
            info = Env.NewContainer(new PBE.Provider(Env.Factories), ".pbe", info.UniqueName);
            // Opening with a wrong password still succeeds; the failure is expected from
            // Authenticate, not from Open.
            using (Container container = Env.Open(info, "wrong"))
            {
                // the key under a wrong password fails its padding or its MAC
                Assert.ThrowsAny<Exception>(() => container.Authenticate());
            }
        }

        // the provider picks hash, MAC and cipher by the key's OID (here GOST R 34.10-2001)
        [Fact]
        public void KeyPairOfAnotherCultureOpens()
        {
            ContainerInfo info = NewContainer();
            Env.Generate(info, "secret", "1.2.643.2.2.19", Usage);

            using (Container container = Env.Open(info, "secret"))
            {
                Env.AssertKeyPair(container, Assert.Single(container.GetKeyIDs(KeyUsage.keyEncipherment)));
            }
        }

        [Fact]
        public void CertificateIsReplaced()
        {
            ContainerInfo info = NewContainer();
            Env.Generate(info, "secret", Usage);

            // WriteCertificate is expected to return the subject of the certificate read back
            // after the replacement.
            Assert.Equal("CN=Other", Env.WriteCertificate(info, "secret", "CN=Other"));
        }

        [Fact]
        public void KeyWithoutKeyEnciphermentIsRefused()
        {
            ContainerInfo info = NewContainer();
            Assert.Throws<InvalidKeyTypeException>(() => Env.Generate(info, "secret", KeyUsage.digitalSignature));
        }

        [Fact]
        public void DeletedKeyPairLeavesContainerOpenable()
        {
            ContainerInfo info = NewContainer();
            Env.Generate(info, "secret", Usage);

            // An empty key ID is passed here; the next open must still authenticate and list no
            // key at all.
            using (Container container = Env.Open(info, "secret")) container.DeleteKeyPair(new byte[0]);

            using (Container container = Env.Open(info, "secret"))
            {
                container.Authenticate();
                Assert.Empty(container.GetKeyIDs(KeyUsage.none));
            }
        }
    }
}
