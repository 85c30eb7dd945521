using System;
using System.IO;
using System.Linq;
using System.Text;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Xunit;

namespace Aladdin.CAPI.Tests
{
    // Test-only container format: SHA-1 of the password, then the key pair (SubjectPublicKeyInfo
    // and PKCS#8). The shipped formats belong to the PBE (021) and PKCS#12 (023) providers; this
    // one only drives the store, stream, password and cache code of Aladdin.CAPI.
    class TestProvider : SoftwareProvider
    {
        public TestProvider() : base(Env.Factory, null, null) {}

        public override string[] EnumerateContainers(string directory)
        {
            return Directory.GetFiles(directory).Select(Path.GetFileName).ToArray();
        }
        protected override byte[] CreateContainer(string password) { return TestContainer.Check(password); }

        public override SoftwareContainer OpenContainer(ContainerInfo info, Stream stream, PasswordCallback callback)
        {
            byte[] data = new byte[stream.Length]; stream.Read(data, 0, data.Length);
            return new TestContainer(info, stream, callback, data);
        }
    }
    class TestContainer : SoftwareContainer
    {
        byte[] check, publicKey, privateKey;

        public TestContainer(ContainerInfo info, Stream stream, PasswordCallback callback, byte[] data)
            : base(info, stream, callback)
        {
            check = data.Take(20).ToArray(); if (data.Length == 20) return;
            int length = data[20] << 8 | data[21];
            publicKey = data.Skip(22).Take(length).ToArray(); privateKey = data.Skip(22 + length).ToArray();
        }
        public static byte[] Check(string password)
        {
            using (var sha1 = System.Security.Cryptography.SHA1.Create()) return sha1.ComputeHash(Encoding.UTF8.GetBytes(password));
        }
        protected override void SetPassword(string password)
        {
            if (!Check(password).SequenceEqual(check)) throw new AuthenticationException(); base.SetPassword(password);
        }
        public override byte[] Encoded
        {
            get
            {
                if (publicKey == null) return check;
                return check.Concat(new[] { (byte)(publicKey.Length >> 8), (byte)publicKey.Length })
                    .Concat(publicKey).Concat(privateKey).ToArray();
            }
        }
        public override byte[][] GetKeyIDs(KeyUsage keyUsage) { return publicKey == null ? new byte[0][] : new[] { new byte[] { 1 } }; }

        public override IPublicKey GetPublicKey(byte[] keyID)
        {
            return PKI.DecodePublicKey(Env.Factory, new SubjectPublicKeyInfo(Encodable.Decode(publicKey)));
        }
        public override IPrivateKey GetPrivateKey(byte[] keyID)
        {
            Authenticate(); return PKI.DecodePrivateKey(Env.Factory, new PrivateKeyInfo(Encodable.Decode(privateKey)));
        }
        public override Certificate GetCertificate(byte[] keyID) { return null; }

        protected override byte[] SetKeyPair(IRand rand, KeyUsage keyUsage, IPublicKey publicKey, IPrivateKey privateKey)
        {
            Authenticate();
            this.publicKey = PKI.EncodePublicKey(publicKey).Encoded;
            this.privateKey = PKI.EncodePrivateKey(privateKey, null).Encoded;
            base.SetKeyPair(rand, keyUsage, publicKey, privateKey); return new byte[] { 1 };
        }
        public override void DeleteKeyPair(byte[] keyID)
        {
            Authenticate(); publicKey = privateKey = null; base.DeleteKeyPair(keyID);
        }
    }

    public class ContainerTests
    {
        static readonly IPublicKey PublicKey; static readonly IPrivateKey PrivateKey;
        static ContainerTests()
        {
            Crypto.GenerateKeyPair(Env.Factory, Rand.Instance, Env.Culture.KeyParameters("1.2.840.113549.1.1.1",
                KeyUsage.digitalSignature), KeyUsage.digitalSignature, out PublicKey, out PrivateKey);
        }

        [Fact]
        public void FileStoreCreatesOpensEnumeratesAndDeletesContainers()
        {
            string directory = Path.Combine(Path.GetTempPath(), "capi-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            var store = (SoftwareStore)new TestProvider().GetStore(directory);
            ContainerInfo info = store.GetContainerInfo(Path.Combine(directory, "key1"));

            using (Container container = store.CreateContainer(info, new PasswordAuthentication("secret")))
            {
                container.SetKeyPair(Rand.Instance, KeyUsage.digitalSignature, KeyFlags.None, PublicKey, PrivateKey);
            }
            Assert.True(File.Exists(Path.Combine(directory, "key1")));
            Assert.Equal(new[] { "key1" }, store.EnumerateContainers(new DirectoryScope(directory)));

            // the cached password opens the container even when the callback would give a wrong one
            using (Container container = store.OpenContainer(info, FileAccess.Read, new PasswordAuthentication("wrong")))
            {
                Assert.NotNull(container.GetPrivateKey(container.GetKeyIDs(KeyUsage.none)[0]));
            }
            // without the cache the wrong password fails and the right one is accepted
            store.GetPasswordCache().ClearPassword(store, info);
            using (Container container = store.OpenContainer(info, FileAccess.Read, new PasswordAuthentication("wrong")))
            {
                Assert.Throws<AuthenticationException>(() => container.GetPrivateKey(new byte[] { 1 }));
            }
            using (Container container = store.OpenContainer(info, FileAccess.Read, new PasswordAuthentication("secret")))
            {
                Assert.Equal(PKI.EncodePublicKey(PublicKey), PKI.EncodePublicKey(container.GetPublicKey(new byte[] { 1 })));
                Assert.NotNull(container.GetPrivateKey(new byte[] { 1 }));
            }
            store.DeleteContainer(info, null);
            Assert.Empty(store.EnumerateContainers(new DirectoryScope(directory)));
            Assert.ThrowsAny<IOException>(() => store.OpenContainer(info, FileAccess.Read, null));
            Directory.Delete(directory, true);
        }

        [Fact]
        public void MemoryStoreRewritesTheStreamToItsNewLength()
        {
            var stream = new MemoryStream();
            var store = new MemoryStore(new TestProvider(), stream);
            ContainerInfo info = store.GetContainerInfo("memory");

            using (Container container = store.CreateContainer(info, new PasswordAuthentication("secret")))
            {
                byte[] keyID = container.SetKeyPair(Rand.Instance, KeyUsage.digitalSignature, KeyFlags.None, PublicKey, PrivateKey);
                container.DeleteKeyPair(keyID);
            }
            Assert.Equal(20, stream.ToArray().Length);
            using (Container container = store.OpenContainer(info, FileAccess.Read, null))
            {
                Assert.Empty(container.GetKeyIDs(KeyUsage.none));
            }
        }
    }
}
