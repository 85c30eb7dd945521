/*
 * Shared base for the two library providers. A subclass supplies the sign ids and the key, sign
 * and parameter OIDs, and this class turns them into key factories, key lists and private-key
 * objects. The constructor creates one SCardStore, which every scope and store name receives, and
 * Dispose releases it before the base. Private keys whose factory OID ends in 1.33 get the local
 * STB11762.PrivateKey type; all others, including ProviderPro keys under 1.37, go to the base.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.STB.Elbezo;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.STB.Elbezo.CSP
{
    using CSP = Aladdin.CAPI.CSP;

    #region Provider

    // провайдер для работы с СКЗИ "Авест"
    public abstract class Provider : CSP.Provider
    {
        // магазин контейнеров
        private ProviderStore store;

        // идентификатор для Sign/Verify
        public abstract uint SignID { get; }

        // идентификатор для Sign/Verify КлючОК
        public abstract uint SignKeyxID { get; }

        // идентификатор для Sign/Verify
        public abstract String SignOID { get; }

        // идентификатор OID
        public abstract String KeyOID   { get; }

        // идентификатор параметров
        public abstract String ParamsOID { get; }

        #region Construction

        // конструктор
        public Provider(IFactory factory, uint type) : 
            base(factory, type, null)
        {
            // If the store cannot be built, base resources are released before the exception is
            // rethrown.
            try 
            {
                // запомнить магазины
                store = new SCardStore(this); 
            }
            catch { base.Dispose(true); throw; }
        } 
        
        // освободить ресурсы
        private void ReleaseManaged()
        {
            // освободить ресурсы
            if (store != null) store.Dispose(); 
        }
        #endregion

        #region IProvider Members

        public override string[] Keys 
        { 
            get 
            {                                                 
                // создать массив OID-ов
                return new string[] { KeyOID }; 
            } 
        }
        /// <summary>
        /// scope is ignored; the result is always a one-element array holding the same store.
        /// </summary>
        public override ProviderStore[] GetStores(IScope scope)
        {
            // создать массив магазинов
            return new ProviderStore[] { store }; 
        }
        /// <summary>
        /// name is ignored, so any name yields the single store created in the constructor.
        /// </summary>
        public override ProviderStore GetStore(String name)
        {
            // вернуть магазин
            return store; 
        }
        #endregion

        #region Internal

        internal IKeyFactory KeyFactory 
        { 
            // A new factory is built on each access from the subclass's KeyOID and ParamsOID.
            get { return new Elbezo.STB11762.KeyFactory(KeyOID, ParamsOID); } 
        }
        public override KeyHandle ImportKeyPair(
            CSP.Container container, uint keyType, uint keyFlags, 
            SubjectPublicKeyInfo pubInfo, PrivateKeyInfo privInfo)
        {
            // Importing a key pair always fails here, whatever the arguments.
            throw new NotSupportedException(); 
        }
        /// <summary>
        /// With a container the key is bound to it, otherwise to this provider.
        /// </summary>
        public override IPrivateKey GetPrivateKey(
            IKeyFactory keyFactory, CSP.Container container, KeyHandle hKeyPair, uint keyType)
        {
            // для одноцелевых ключей
            if (keyFactory.Oid == "1.3.6.1.4.1.12656.1.33")
            {
                // создать одноцелевой ключ
                if (container != null) return new STB11762.PrivateKey(container, 
                    keyFactory, hKeyPair, keyType); return new STB11762.PrivateKey(
                    this, keyFactory, hKeyPair, keyType); 
            }
            // в других случаях
            return base.GetPrivateKey(keyFactory, container, hKeyPair, keyType); 
        }
        #endregion

        #region IDisposable Members
        protected override void Dispose(bool disposing)
        {
            // With disposing true the store is released first and the base is disposed even if
            // that throws; from a finalizer only the base runs.
            if (disposing) try { ReleaseManaged(); } finally { base.Dispose(true); }
            else base.Dispose(false); 
        } 
        #endregion
    }
    #endregion
}
