/*
 * DSA private key backed by a CNG key handle, created either for a container or for a provider. X
 * returns the cached value when there is one; otherwise it calls GetPrivateValue with the handle
 * and returns what that call left in x.
 */
using Aladdin.Math;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG.DSA
{
    public partial class NPrivateKey : CAPI.CNG.NPrivateKey, ANSI.DSA.IPrivateKey
    {
        /// <summary>
        /// Cached private value, null until X has been read.
        /// </summary>
        BigInteger x;

        // создание для контейнера
        public NPrivateKey(CAPI.CNG.Container container, 
            CAPI.IKeyFactory keyFactory, CAPI.CNG.NKeyHandle hPrivateKey) : 
            base(container, keyFactory, hPrivateKey)
        {
        }

        // создание для провайдера
        public NPrivateKey(CAPI.IProvider provider, 
            CAPI.IKeyFactory keyFactory, CAPI.CNG.NKeyHandle hPrivateKey) : 
            base(provider, keyFactory, hPrivateKey)
        {
        }

        // значение секретного ключа
        public virtual BigInteger X { get 
        {
             // Once x is set, later reads return it without calling back into the key handle.
             if (x != null) return x;

			// получить описатель ключа
			CAPI.CNG.NKeyHandle hKeyPair = Handle;

                // получить закрытый ключ
                GetPrivateValue(hKeyPair);

                // вернуть значение
                return x;
        } }
    }
}
