/*
 * Private key bound either to a container or to a provider; Provider.GetPrivateKey picks the
 * constructor by whether a container is given.
 */
using Aladdin.ASN1.STB.Elbezo;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.STB.STB11762;

namespace Aladdin.CAPI.STB.Elbezo.CSP.STB11762 
{
    using CSP = Aladdin.CAPI.CSP;

    #region PrivateKey

    public class PrivateKey : CSP.PrivateKey, Elbezo.STB11762.IPrivateKey
    {
        #region Construction   

        // конструктор по контейнеру
        public PrivateKey(
            CSP.Container container, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType) 
            : base(container, keyFactory, hKeyPair, keyType) {}

        // конструктор по провайдеру
        public PrivateKey(
            CSP.Provider provider, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType)
            : base(provider, keyFactory, hKeyPair, keyType) {}

        #endregion

        #region IPrivateKey Members

        /// <summary>
        /// Both component keys are virtual and here always throw CryptographicException with the
        /// same code, so asking a key of this type for its Sign or KeyX part fails unless a
        /// subclass overrides them.
        /// </summary>
        public virtual STB.STB11762.IPrivateKey Sign
        {
            get { throw new CryptographicException(-2146893821); }
        }
        public virtual STB.STB11762.IPrivateKey KeyX
        {
            get { throw new CryptographicException(-2146893821); }
        }
        #endregion
    }
    #endregion
}
