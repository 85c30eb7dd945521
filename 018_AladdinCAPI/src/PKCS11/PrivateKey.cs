/*
 * Wraps a PKCS#11 key object and its container as a private key of the general API and exposes
 * both through read-only properties. Dispose(true) disposes the wrapped key when it is not null
 * and then calls the base Dispose. The public Dispose is sealed, so subclasses extend cleanup by
 * overriding Dispose(bool), and calling Dispose(false) releases nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.PKCS11
{
    ///////////////////////////////////////////////////////////////////////////
    // Закрытый ключ
    ///////////////////////////////////////////////////////////////////////////
    public class PrivateKey : CAPI.PrivateKey
    {
        // конструктор
        protected PrivateKey(
            IProvider provider, IKeyFactory keyFactory, 
            Key key, Container container) : base(provider, keyFactory)
        {
            // The container is only referenced: no dispose path in this class releases it.
            m_Container = container;

            // If setting up the key throws, Dispose runs first to release the base object and then
            // the exception is rethrown.
            try
            {
                // сохранить параметры 
                this.key = key;
            }
            catch
            {
                // при ошибке завершения
                Dispose();
                
                // пробросить ошибку
                throw;
            }            
        }

        // освободить ресурсы
        private void DisposeResources()
        {
            // проверить наличие объекта
            IDisposable disposable = key; if (disposable != null)
            {
                // освободить ресурсы объекта
                disposable.Dispose();
            }
        }

        // ключ PKCS11
        public Key KeyPKCS11
        {
            // ключ PKCS11
            get { return key; }
        }
        // контейнер ключа
        public Container KeyContainer
        {
            // контейнер ключа
            get { return m_Container; }
        }

        // освободить ресурсы
        protected virtual void Dispose(
            [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // освободить ресурсы
            if (disposing == true) { try { DisposeResources(); } finally { base.Dispose(); }  }
        }
        // освободить ресурсы
        public sealed override void Dispose()
        {
            // освободить ресурсы
            Dispose(true); GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Read through KeyContainer; this class never disposes it.
        /// </summary>
        private Container m_Container;
        /// <summary>
        /// Owned by this object and disposed in DisposeResources before the base Dispose.
        /// </summary>
        private Key       key;
    };

}
