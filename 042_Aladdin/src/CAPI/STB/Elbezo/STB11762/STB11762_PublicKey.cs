/*
 * Builds public and private key objects that each hold two separate STB 1176.2 keys: one for
 * signing and one for key exchange. Each inner key is built from its own value, but both share the
 * outer key's factories. Callers pick the inner key they need through the Sign or KeyX property.
 */
using PostSharp.Aspects;

using Aladdin.Math;

namespace Aladdin.CAPI.STB.Elbezo.STB11762
{
    ///////////////////////////////////////////////////////////////////////////
    // открытый ключ
    ///////////////////////////////////////////////////////////////////////////
    public class PublicKey : CAPI.PublicKey, IPublicKey
    {
        // конструкторы
        public PublicKey(IKeyFactory keyFactory, BigInteger signY, BigInteger keyxY)
            : base(keyFactory)
        {
            // создать ключи
            this.sign = new STB.STB11762.PublicKey(keyFactory, signY);
            // The two values are independent; nothing here checks that they differ or that they
            // fit the domain parameters.
            this.keyX = new STB.STB11762.PublicKey(keyFactory, keyxY);
        }

        // ключи отчуждения
        public STB.STB11762.IPublicKey Sign { get { return sign; } }
        public STB.STB11762.IPublicKey KeyX { get { return keyX; } }


        // закрытые данные
        private STB.STB11762.IPublicKey sign, keyX;
    }

    ///////////////////////////////////////////////////////////////////////////
    // закрытый ключ
    ///////////////////////////////////////////////////////////////////////////
    public class PrivateKey : CAPI.PrivateKey, IPrivateKey
    {
        // конструкторы
        public PrivateKey(
            IFactory factory, IKeyFactory keyFactory, BigInteger signX, BigInteger keyxX)
            : base(factory, keyFactory)
        {
            // создать ключи
            this.sign = new STB.STB11762.PrivateKey(factory, keyFactory, signX);
            // Both private parts get the same factory and key factory as the outer key, so all
            // three stay tied to one set of algorithms.
            this.keyX = new STB.STB11762.PrivateKey(factory, keyFactory, keyxX);
        }

        // ключи отчуждения
        public STB.STB11762.IPrivateKey Sign { get { return sign; } }
        /// <summary>
        /// The fields are set only in the constructor, so each property returns the same instance
        /// on every call.
        /// </summary>
        public STB.STB11762.IPrivateKey KeyX { get { return keyX; } }

        // закрытые данные
        private STB.STB11762.IPrivateKey sign, keyX;
    }
}
