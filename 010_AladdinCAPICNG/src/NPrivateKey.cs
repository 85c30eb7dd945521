/*
 * Represents a private key held by a CNG key handle, optionally tied to the container it lives in.
 * The constructors store the handle, and the copy constructor duplicates it so each object holds
 * its own handle. Dispose destroys the handle and then runs the base class disposal. The Handle
 * property hands out a fresh duplicate on every read.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using System.Security;

using Aladdin.ASN1;
using Aladdin.CAPI;

namespace Aladdin.CAPI.CNG
{
    ////////////////////////////////////////////////////////////////////////
    public class NPrivateKey : PrivateKey
    {	
        // параметры
        private Container container;
        /// <summary>
        /// Destroyed in Dispose; code outside the class reaches it only through the duplicates
        /// Handle returns.
        /// </summary>
        private NKeyHandle hPrivateKey; 
        
        ////////////////////////////////////////////////////////////////////
        protected NPrivateKey(NPrivateKey other) : base(other)
        {   
            // дублировать ключ
            hPrivateKey = new NKeyHandle(other.hPrivateKey, 0 /* dwFlags */); 
            
            // при возникновении ошибки
            bool success = false; try
            {
                // сохранить контейнер
                container = other.container; success = true;
            }
            finally { if (!success) Dispose(); }
        }
        
        ////////////////////////////////////////////////////////////////////
        public NPrivateKey(Container container, IKeyFactory keyFactory, 
            NKeyHandle hPrivateKey) : base(container.Info.Store.Provider, keyFactory)
        {   
            // при возникновении ошибки
            bool success = false; try
            {
                // сохранить параметры
                this.container  = container; this.hPrivateKey = hPrivateKey; 
                // If storing the fields throws, success stays false and the finally calls Dispose,
                // so no half-built key is left holding resources.
                success = true;
            }
            finally { if (!success) Dispose(); }
        }
        
        ////////////////////////////////////////////////////////////////////
        public NPrivateKey(IProvider provider, IKeyFactory keyFactory, 
            NKeyHandle hPrivateKey) : base(provider, keyFactory)
        {   
            // при возникновении ошибки
            bool success = false; try
            {
                // сохранить параметры
                this.container  = null; this.hPrivateKey = hPrivateKey; 
                success = true;
            }
            finally { if (!success) Dispose(); }
        }
	
        ////////////////////////////////////////////////////////////////////
        private void OnDestroy()
        {
            // освободить ресурсы
		    hPrivateKey.Destroy(); 
        }
            
        ////////////////////////////////////////////////////////////////////
        protected virtual void Dispose(bool disposing)
        {
            // base.Dispose runs in finally, so the base class is released even when destroying the
            // key handle throws.
            if (disposing)
            {
                // освободить ресурсы
                try { OnDestroy(); } finally { base.Dispose(); }
            }
        }

        ////////////////////////////////////////////////////////////////////
        public sealed override void Dispose()
        {
            Dispose(true); GC.SuppressFinalize(this);
        }

        ////////////////////////////////////////////////////////////////////
        public Container Container { get { return container; } }
        /// <summary>
        /// Each read builds a new NKeyHandle from the stored one, so the caller receives a separate
        /// duplicated handle object rather than hPrivateKey itself.
        /// </summary>
        public NKeyHandle Handle { get { return new NKeyHandle(hPrivateKey, 0 /* dwFlags */); } }
    }
}
