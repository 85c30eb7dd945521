using System;
using System.Security;
using System.Collections.Generic;

namespace Aladdin.CAPI
{
    ///////////////////////////////////////////////////////////////////////////

    public class PasswordCache : IPasswordCache, IDisposable
    {
        // constructor
        public PasswordCache()
        {
            this.passwords = new Dictionary<object, String>();
        }

        ///////////////////////////////////////////////////////////////////////

        // IDisposable methods
        // clear passwords

        public void Dispose()
        {
            passwords.Clear();
        }

        // implementation of IPasswordCache methods
        // clear specified password

        public void ClearPassword(
            PasswordProviderStore store, ContainerInfo info)
        {
            // Keyed by the store's unique id, so two ContainerInfo objects for the same container
            // share one entry.
            passwords.Remove(store.GetUniqueID(info));
        }

        // cache specified password

        public void SetPassword(
            PasswordProviderStore store, ContainerInfo info, String password)
        {
            Object key = store.GetUniqueID(info);

            // Adds a new entry or overwrites an existing one, so a container keeps only its latest
            // accepted password.
            if (!passwords.ContainsKey(key))
                passwords.Add(key, password);
            else passwords[key] = password;
        }

        // probe password for the container

        public Object ProbePassword(
            PasswordProviderStore store, ContainerInfo info, 
            PasswordCallback callback, PasswordFunction function, bool test)
        {
            try
            {
                // if testing then check without password first
                if (test) return function(null);
            }
            catch (Exception e)
            {
                // Only an authentication-required failure moves on to the cached, empty or
                // callback password; any other error propagates unchanged.
                if (!store.AuthenticationRequired(e))
                    throw;
            }

            // function that caches the accepted password 
            PasswordFunction cachingFunction = delegate(String pswd) 
            { 
                // The password is cached only after the function returns; if it throws, the
                // rejected password is never stored.
                Object result = function(pswd); 
                SetPassword(store, info, pswd); 
                return result; 
            }; 

            // retrieve id of the container
            Object id = store.GetUniqueID(info);

            // use cached password if has already been checked
            if (passwords.ContainsKey(id) && (passwords[id] != null || !test))
            {
                // A failed cached password is swallowed so the callback gets a chance; the stale
                // entry is left in the cache until a new password replaces it.
                try
                {
                    // call authentication function
                    return function(passwords[id]);
                }
                catch
                {
                }
            }
            // try empty password if supported
            else if (store.EmptyPasswordSupported && !test)
            {
                // When testing, the null password was already tried above, so it is not retried
                // here.
                try
                {
                    // call authentication function
                    return function(null);
                }
                catch
                {
                }
            }

            // request password from external source
            if (callback == null)
                throw new UnauthorizedAccessException();

            // request the password from callback handler
            return callback(info, cachingFunction);
        }

        // clear state
        public void Clear()
        {
            passwords.Clear();
        }

        ///////////////////////////////////////////////////////////////////////

        // private state
        private Dictionary<Object, String> passwords;
    }
}
