using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;

namespace Aladdin.CAPI
{
    /// <summary>
    /// Class that implements
    /// common behavior that derived
    /// stores can reuse. 
    /// </summary>
    public abstract class PasswordProviderStore : ProviderStore
    {
        //
        // Constructor
        //
        public PasswordProviderStore(IProvider provider, IPasswordCache cache)
            : base(provider)
        {
            // A null cache makes the store create and own a private cache, so passwords are then
            // remembered only for this store's lifetime.
            if (cache != null)
            {
                this.cache = cache; dispose = false;
            }
            else
            {
                this.cache = new PasswordCache(); dispose = true;
            }
        }

        //
        // Internal state
        //
        private IPasswordCache cache;
        private bool dispose;

        /// <summary>
        /// Disposes the used password cache if the
        /// class has created it; otherwise does nothing.
        /// </summary>
        public override void Dispose()
        {
            // Only a cache created by this store is disposed; a cache passed in by the caller
            // stays owned by the caller and may still be in use elsewhere.
            if (dispose && cache is IDisposable) ((IDisposable)cache).Dispose();
        }

        /// <summary>
        /// Indicates whether the provider supports the 
        /// empty password.
        /// </summary>
        public virtual bool EmptyPasswordSupported
        {
            // Stores that accept an empty password must override this to return true.
            get { return false; }
        }

        /// <summary>
        /// Retrieves the password unique ID
        /// for this store.
        /// </summary>
        public virtual object GetUniqueID(ContainerInfo info)
        {
            // The container's unique name is the default cache key, so two containers with the
            // same unique name share one cached password.
            return info.UniqueName;
        }

        /// <summary>
        /// Retrieves the password cache object;
        /// this has been either supplied at the 
        /// constructor, or internally created.
        /// </summary>
        public IPasswordCache GetPasswordCache()
        {
            return cache;
        }

        /// <summary>
        /// Checks if the password for the given container
        /// is available from the cache; if not, uses the
        /// given callback and function to verify password.
        /// If test is set to true, only the callback is used,
        /// and the result does not go into the cache.
        /// </summary>
        public object ProbePassword(
            ContainerInfo info, PasswordCallback callback, 
            PasswordFunction function, bool test)
        {
            // With test set to true the callback result is not stored, so a later probe asks for
            // the password again.
            return cache.ProbePassword(this, info, callback, function, test);
        }
        
        /// <summary>
        /// Default implementation of DeleteContainer
        /// clears all password from the cache.
        /// </summary>
        public override void DeleteContainer(ContainerInfo info, Authentication authentication)
        {
             // This only forgets the cached password; it removes no stored data, so derived stores
             // delete their storage first and then call this.
             cache.ClearPassword(this, info);
        }

        /// <summary>
        /// Sets the password for the given container
        /// using the password cache.
        /// This should only be used if the provider
        /// does not support own set password.
        /// </summary>
        public void SetPassword(Container container, string password)
        {
            ((PasswordContainer)container).SetPassword(password);
            // The container takes the new password before the cache does, so if SetPassword
            // throws, the old cached password is kept.
            cache.SetPassword(this, container.Info, password); 
        }
        
    } // end of PasswordProviderStore

    /// <summary>
    /// Class that implements
    /// the common behavior of
    /// software stores.
    /// </summary>
    public abstract class SoftwareStore : PasswordProviderStore
    {
        /// <summary>
        /// All software stores share one static cache, so a password entered for a container in one
        /// store instance is reused by every other instance; since the cache is supplied, dispose
        /// stays false and Dispose never releases it.
        /// </summary>
        public SoftwareStore(SoftwareProvider provider)
            : base(provider, Cache)
        {
            // empty
        }

        // helpers
        private static readonly PasswordCache Cache
            = new PasswordCache();

        // storage interface
        protected abstract Stream CreateStream(ContainerInfo info);
        /// <summary>
        /// Each stream returned by these methods belongs to the container opened from it and is
        /// released through DisposeStream.
        /// </summary>
        protected abstract Stream OpenStream(ContainerInfo info, FileAccess access);
        protected abstract void DeleteStream(ContainerInfo info);
        protected internal abstract void DisposeStream(Stream stream);

        /// <summary>
        /// Default implementation of the
        /// CreateContainer operation.
        /// </summary>
        public override Container CreateContainer(ContainerInfo info,
            Authentication authentication)
        {
            // verify parameter(s) 
            if (authentication == null)
                throw new ArgumentException();

            // check authentication type
            if (!(authentication is PasswordAuthentication))
                throw new NotSupportedException();

            // extract callback from authentication
            PasswordCallback callback =
                ((PasswordAuthentication)authentication).PasswordCallback;

            // reserve the store for this container
            Stream stream = CreateStream(info);

            // create password container
            SoftwareProvider provider = (SoftwareProvider)Provider;
            // The function runs only inside the callback, once per candidate password; it captures
            // the stream created above, so the stream is reserved before any password is asked
            // for.
            PasswordFunction function = (string password) =>
            {
                // create the data
                byte[] data = provider.CreateContainer(password);

                // write the data to storage
                stream.Write(data, 0, data.Length); // and flush
                // Data must reach storage and the position be reset to zero before the container
                // is read back from the same stream, otherwise OpenContainer would start reading
                // at the end of the written bytes.
                stream.Flush();

                // position at beginning
                stream.Position = 0;

                // open from the data
                SoftwareContainer container =
                    provider.OpenContainer(info, stream, null);

                // remember this password for this container
                container.Password = password;

                // return container
                return container;
            };

            // call container function
            Container result = null;
            try { result = (Container)callback(info, function); }
            finally
            {
                // release and remove the reserved storage if no container was created
                if (result == null) { DisposeStream(stream); DeleteStream(info); }
            }
            return result;
        }

        /// <summary>
        /// Default implementation of OpenContainer:
        /// opens the container from the storage stream.
        /// </summary>
        public override Container OpenContainer(ContainerInfo info,
            FileAccess access, Authentication authentication)
        {
            // A null authentication leaves the callback null, so the provider opens the container
            // without asking for a password.
            PasswordCallback callback = null;

            // authentication can be null
            if (authentication != null)
            {
                // check authentication type
                if (!(authentication is PasswordAuthentication))
                    throw new NotSupportedException();

                // extract callback from authentication
                callback = ((PasswordAuthentication)authentication).PasswordCallback;
            } 
            
            // open the storage stream for this container
            Stream stream = OpenStream(info, access);

            // open the software container
            return ((SoftwareProvider)Provider).OpenContainer(info, stream, callback);
        }

        /// <summary>
        /// Default implementation of DeleteContainer
        /// removes the storage stream as well as password
        /// from the password cache.
        /// </summary>
        public override void DeleteContainer(ContainerInfo info, Authentication authentication)
        {
            // verify parameter(s) 
            if (authentication != null)
            {
                // check authentication type
                if (!(authentication is PasswordAuthentication))
                    throw new NotSupportedException();
            } 
            
            // delete the container
            DeleteStream(info);

            // remove passwords
            base.DeleteContainer(info, authentication);
        }
    }

}
