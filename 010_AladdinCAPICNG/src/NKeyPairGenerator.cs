/*
 * Base for key pair generators that create keys through a CNG key storage provider, either inside
 * a container or as temporary keys. The public Generate overloads choose the key type and
 * exportability, call the abstract Generate to get a key handle, then ask the NProvider for the
 * public key and for a private key object bound to that handle. CreateKey gives subclasses one
 * entry point. It routes to the provider handle for temporary keys, and to the container's
 * ProviderStore, with the container's authentication, for persistent ones.
 */
using System.Security.Permissions;
using System.Runtime.ExceptionServices;
using System.Runtime.ConstrainedExecution;
using System.Security;

using Aladdin.ASN1;
using Aladdin.CAPI;

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
    ////////////////////////////////////////////////////////////////////////
    public abstract class NKeyPairGenerator : ISoftwareKeyPairGenerator
    {
        // параметры
        protected NProvider   provider;
        protected IKeyFactory keyFactory;

        // сгенерировать ключевую пару
		protected abstract NKeyHandle Generate(Container container, 
			uint keyType, int exportable);

        ////////////////////////////////////////////////////////////////////
        public NKeyPairGenerator(NProvider provider, IKeyFactory keyFactory)
        {
            this.provider   = provider;
            this.keyFactory = keyFactory;
        }

        ////////////////////////////////////////////////////////////////////
        public virtual byte[] Generate(KeyUsage keyUsage, KeyFlags keyFlags, 
            Aladdin.CAPI.Container container, out IPublicKey publicKey, out IPrivateKey privateKey)
        {
            // без контейнера ключевая пара временная
            if (container == null) { Generate(keyUsage, out publicKey, out privateKey); return null; }

            // получить номер ключа
            Container cngContainer = (Container)container; byte[] keyID = cngContainer.GetKeyID(keyUsage); 
            // The container must map this usage to a key number, or generation stops before any
            // key is created. The first byte of keyID becomes the key type, and bit 0 of keyFlags
            // becomes the exportable flag, so flags 0x03 give exportable 1 and flags 0x02 give 0.
            if (keyID == null) throw new CryptographicException(unchecked((int)0x8009002A)); 
            // сгенерировать ключевую пару в контейнере
            NKeyHandle hKeyPair = Generate(cngContainer, keyID[0], ((int)keyFlags & 0x01));
            // получить открытый и закрытый ключи
            publicKey  = provider.ExportPublicKey(keyFactory, hKeyPair);
            // The full keyID is returned, although only its first byte served as the key type; the
            // private key is bound to the container.
            privateKey = provider.GetPrivateKey(keyFactory, cngContainer, hKeyPair); return keyID;
        }

        ////////////////////////////////////////////////////////////////////
        public virtual void Generate(KeyUsage keyUsage, 
            out IPublicKey publicKey, out IPrivateKey privateKey)
        {
            // сгенерировать временную ключевую пару
            NKeyHandle hKeyPair = Generate(null, NS.AT_KEYEXCHANGE, 1);
            // получить открытый и закрытый ключи
            publicKey  = provider.ExportPublicKey(keyFactory, hKeyPair);
            // Temporary pairs use NS.AT_KEYEXCHANGE with exportable set to 1, and the private key
            // object is built with a null container.
            privateKey = provider.GetPrivateKey(keyFactory, null, hKeyPair);
        }

        ////////////////////////////////////////////////////////////////////
        protected NKeyHandle CreateKey(Container container, string alg, 
            uint keyType, int exportable, HandleAction action)
        {
            // создать временный ключ
            if (container == null) return provider.Handle.CreateKey(
                null, alg, keyType, exportable, action, 0);
            // создать ключ в контейнере
            return ((ProviderStore)container.Info.Store).CreateKey(container, 
                alg, keyType, exportable, action, 0, container.Authentication);
        }
    }
}
