using System;
using System.IO;
using Xunit;

namespace Aladdin.CAPI.Containers.Tests
{
    public class PbeTests
    {
        const KeyUsage Usage = KeyUsage.digitalSignature | KeyUsage.keyEncipherment;

        static ContainerInfo NewContainer()
        {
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
            using (Container container = Env.Open(info, "wrong"))
            {
                // the key under a wrong password fails its padding or its MAC
                Assert.ThrowsAny<Exception>(() => container.Authenticate());
            }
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

            using (Container container = Env.Open(info, "secret")) container.DeleteKeyPair(new byte[0]);

            using (Container container = Env.Open(info, "secret"))
            {
                container.Authenticate();
                Assert.Empty(container.GetKeyIDs(KeyUsage.none));
            }
        }
    }
}
