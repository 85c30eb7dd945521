/*
 * Opens the smart card key storage provider by name and exposes exactly one key store over it: a
 * SCardStore whose password cache is shared by every instance of this class. GetStores and
 * GetStore return that single store for any scope or name, and disposal releases the store before
 * the provider.
 */
using Aladdin.ASN1.ISO.PKIX;

using Aladdin.CAPI.CNG;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG
{
    /// <summary>
    /// Every instance shares the static Cache, so passwords cached through one provider object are
    /// seen by the others.
    /// </summary>
    public class NSCardProvider : Provider
    {
        // кэш паролей
        private static PasswordCache Cache = new PasswordCache();

        // хранилище смарт-карт
        ProviderStore store;

        // конструктор
        public NSCardProvider(IFactory factory) :
            base(factory, "Microsoft Smart Card Key Storage Provider")
        {
            // признак освобождения
            bool free = false;

            // If creating the store throws, free stays false, and the finally block releases the
            // provider before the exception propagates.
            try
            {
                // открыть хранилище ключей
                store = new SCardStore(this, KeyFlags.None, Cache);

                // О-кей !!!
                free = true;
            }
            finally { if (!free) base.Dispose(true); }
        }

        // освободить ресурсы
        private void Dispose()
        {
            // освободить ресурсы
            if (store != null) store.Dispose();
        }

        // получить список хранилищ
        override public ProviderStore[] GetStores(IScope scope) 
        {
            // Every scope yields a one-element array holding the store opened in the constructor.
            return new ProviderStore[] { store }; 
        }
            
        // получить хранилище
        override public ProviderStore GetStore(string name) { return store; }

        // освободить ресурсы
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        override protected void Dispose(bool disposing)
        { 
            // When disposing is true, the store is released first, and the base still runs in
            // finally even if that throws. From a finalizer only the base is released.
            if (disposing) try { Dispose(); }
            finally { base.Dispose(disposing); }
            else base.Dispose(disposing); 
        }
    }
}
