/*
 * Diffie-Hellman private key backed by a CNG key handle, created either for a container or for a
 * provider. X is read lazily: a cached value is returned at once, and otherwise GetPrivateValue is
 * called with the handle and whatever that call stored in x is returned.
 */
using Aladdin.Math;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG.DH
{
    public partial class NPrivateKey : CAPI.CNG.NPrivateKey, ANSI.DH.IPrivateKey
    {
        /// <summary>
        /// Cache for the private value, null until X has been read.
        /// </summary>
        BigInteger x;

        // скрытый конструктор копирования
        private NPrivateKey(NPrivateKey privateKey) : base(privateKey)
        {
        }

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

        // скопировать ключ
        public virtual object Clone()
        {
            // The copy goes only through the base copy constructor, so its x starts null and is
            // read again on first access.
            return new NPrivateKey(this);
        }

        // значение секретного ключа
        public virtual BigInteger X { get 
        {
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
