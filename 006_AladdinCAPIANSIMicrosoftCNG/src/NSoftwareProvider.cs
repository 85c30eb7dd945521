/*
 * Opens the software key storage provider by name and exposes one RegistryStore over it. GetStores
 * returns that store for every scope, and GetStore returns it for every name. On disposal the
 * store is released before the base provider.
 */
using Aladdin.CAPI.CNG;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG
{
    public class NSoftwareProvider : Provider
    {
        // программное хранилище
        ProviderStore store;

        // конструктор
        public NSoftwareProvider(IFactory factory) :
            base(factory, "Microsoft Software Key Storage Provider")
        {
            // признак освобождения
            bool free = false;

            // A failure while opening the store leaves free false, so the base provider is
            // released and the exception still propagates.
            try
            {
                // открыть хранилище ключей
                store = new RegistryStore(this);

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
            // The result is a one-element array holding the registry store, whatever the scope.
            return new ProviderStore[] { store }; 
        }
            
        // получить хранилище
        override public ProviderStore GetStore(string name) { return store; }

        // освободить ресурсы
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        override protected void Dispose(bool disposing)
        { 
            // The store is released only on an explicit dispose, and the base release in finally
            // runs even if releasing the store throws.
            if (disposing) try { Dispose(); }
            finally { base.Dispose(disposing); }
            else base.Dispose(disposing); 
        }
    }
}
