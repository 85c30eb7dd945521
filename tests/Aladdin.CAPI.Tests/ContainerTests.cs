/*
 * Drives the software stores of the provider built over Env.Factory: a file store, a store named
 * by a registry path and a memory store. The file tests work in a fresh temporary directory named
 * with a GUID and remove it at the end. A container is found by the ContainerInfo its store gives
 * for a name, and is then created, opened, enumerated and deleted through that same store.
 * Passwords are supplied by PasswordAuthentication, either as a fixed string or as a callback.
 */
using System;
using System.IO;
using Xunit;

namespace Aladdin.CAPI.Tests
{
    // The stores of Aladdin.CAPI under the PKCS#12 provider (023), made over the factory as the
    // client adapter (044) makes it; its key pair and certificate jobs are in Aladdin.CAPI.Containers.Tests.
    public class ContainerTests
    {
        /// <summary>
        /// A single provider instance is shared by every test in the class.
        /// </summary>
        static readonly SoftwareProvider Provider = new PKCS12.Provider(Env.Factory);

        [Fact]
        public void FileStoreCreatesEnumeratesCachesPasswordsAndDeletes()
        {
            string directory = Path.Combine(Path.GetTempPath(), "capi-" + Guid.NewGuid().ToString("N"));
            string path = Path.Combine(Directory.CreateDirectory(directory).FullName, "key1.p12");
            // GetStore picks the store from the container name. The cast to SoftwareStore exposes
            // the password cache used below.
            var store = (SoftwareStore)Provider.GetStore(path);
            ContainerInfo info = store.GetContainerInfo(path);

            // CreateContainer returns the open container, which is disposed at once, so only the
            // stored file remains.
            store.CreateContainer(info, new PasswordAuthentication("secret")).Dispose();
            // The directory scope must list exactly the one file just created.
            Assert.Equal(new[] { path }, store.EnumerateContainers(new DirectoryScope(directory)));

            // the cached password opens the container even when the callback gives a wrong one
            using (Container container = store.OpenContainer(info, FileAccess.Read, new PasswordAuthentication("wrong")))
            {
                container.Authenticate();
            }
            // without the cache the wrong password fails
            store.GetPasswordCache().ClearPassword(store, info);
            using (Container container = store.OpenContainer(info, FileAccess.Read, new PasswordAuthentication("wrong")))
            {
                Assert.Throws<AuthenticationException>(() => container.Authenticate());
            }
            // A null authentication suffices for deletion here. Afterwards the directory lists
            // nothing, and opening the deleted container must fail with IOException or a subclass
            // of it.
            store.DeleteContainer(info, null);
            Assert.Empty(store.EnumerateContainers(new DirectoryScope(directory)));
            Assert.ThrowsAny<IOException>(() => store.OpenContainer(info, FileAccess.Read, null));
            Directory.Delete(directory, true);
        }

        [Fact]
        public void CancelledCreationLeavesNoStorageBehind()
        {
            string directory = Path.Combine(Path.GetTempPath(), "capi-" + Guid.NewGuid().ToString("N"));
            string path = Path.Combine(Directory.CreateDirectory(directory).FullName, "key1.p12");
            // A random subkey keeps this name from colliding with earlier runs, and the same loop
            // body handles it like the file path.
            string name = @"HKEY_CURRENT_USER\Software\capi-" + Guid.NewGuid().ToString("N") + @"\key1";
            // The callback throws on every password request, so creation is cancelled before a
            // password is ever supplied.
            var cancel = new PasswordAuthentication((info, function) => { throw new OperationCanceledException(); });

            foreach (string container in new[] { path, name })
            {
                var store = (SoftwareStore)Provider.GetStore(container);
                ContainerInfo info = store.GetContainerInfo(container);
                // The cancellation propagates out of CreateContainer, and enumerating the
                // container's scope afterwards must find nothing left behind.
                Assert.Throws<OperationCanceledException>(() => store.CreateContainer(info, cancel));
                Assert.Empty(store.EnumerateContainers(info.Scope));

                // the name stays free for the next try
                store.CreateContainer(info, new PasswordAuthentication("secret")).Dispose();
                store.DeleteContainer(info, null);
            }
            Directory.Delete(directory, true);
        }

        [Fact]
        public void MemoryStoreRewritesTheStreamToItsNewLength()
        {
            IPublicKey publicKey; IPrivateKey privateKey;
            Crypto.GenerateKeyPair(Env.Factory, Rand.Instance, Env.Culture.KeyParameters("1.2.840.113549.1.1.1",
                KeyUsage.digitalSignature), KeyUsage.digitalSignature, out publicKey, out privateKey);
            var stream = new MemoryStream();
            // The memory store keeps its container in the given MemoryStream, so the stream's
            // bytes can be compared directly.
            var store = new MemoryStore(Provider, stream);
            ContainerInfo info = store.GetContainerInfo(null);

            using (Container container = store.CreateContainer(info, new PasswordAuthentication("secret")))
            {
                // Adding a key pair and then deleting it leaves a shorter encoding than the one
                // just written.
                byte[] keyID = container.SetKeyPair(Rand.Instance, KeyUsage.digitalSignature, KeyFlags.None, publicKey, privateKey);
                container.DeleteKeyPair(keyID);
                // The stream must equal the container's current encoding byte for byte, so it was
                // cut to the new length and no stale tail bytes remain.
                Assert.Equal(((SoftwareContainer)container).Encoded, stream.ToArray());
            }
            // Reopening read-only with null authentication must show no key IDs for the usage
            // filter none.
            using (Container container = store.OpenContainer(info, FileAccess.Read, null))
            {
                Assert.Empty(container.GetKeyIDs(KeyUsage.none));
            }
        }
    }
}
