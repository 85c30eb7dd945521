/*
 * Authenticates a container by handing a password source to its store's probe routine. The source
 * is either a caller's callback or a fixed password wrapped as a callback. Authenticate passes the
 * store a function that sets the offered password on the container.
 */
using System;

namespace Aladdin.CAPI
{
    ///////////////////////////////////////////////////////////////////////////

    public class PasswordAuthentication : Authentication
    {
        // create instance
        public PasswordAuthentication(PasswordCallback callback)
        {
            this.callback = callback;
        }

        // callback object
        public PasswordCallback PasswordCallback
        {
        get { return callback; }
        }

        public PasswordAuthentication(String password)
        {
            // always supply the specified password
            this.callback = delegate(ContainerInfo info, PasswordFunction function) 
            { 
                // Every call passes the same fixed password to the supplied function and ignores
                // the container info.
                return function(password); 
            }; 
        }

        // authenticate the container
        public override void Authenticate(Container container)
        {
            ContainerInfo info = container.Info;

            // The cast throws InvalidCastException when the container's store is not a
            // PasswordProviderStore.
            PasswordProviderStore store = 
                (PasswordProviderStore)info.Store;

            // authenticate the container
            store.ProbePassword(info, callback, delegate(String password)
            { 
                ((PasswordContainer)container).SetPassword(password);
                // The probe's result is not used here, so the function only applies the password
                // to the container.
                return null; 
            }, 
            false ); 
        }

        ///////////////////////////////////////////////////////////////////////

        // callback
        private PasswordCallback callback;
    }
}
