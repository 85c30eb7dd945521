using System;
using Aladdin.CAPI;

namespace Aladdin.CAPI
{
    /**
     * Authentication.
     */
    public abstract class Authentication
    {
        /**
         * Authenticate in device.
         * @param container interface to device.
         */
        public abstract void Authenticate(Container container);

        /**
         * Uses container function with the authentication.
         * @param container interface to device.
         * @param function function.
         * @param test if true - perform test without authentication.
         */
        public Object UseContainer(Container container, ContainerFunction function, bool test)
        {
            // In test mode the function runs once without authenticating. If the store says the
            // failure needs authentication, it authenticates and runs the function once more. Side
            // effects from the first attempt may therefore repeat, and a second failure
            // propagates.
            if (test)
            {
                try 
                { 
                    return function.Invoke(container); 
                }
                catch (Exception e)
                {
                    if (AuthenticationRequired(container.Info.Store, e)) 
                    {
                        // Perform authentication
                        Authenticate(container);

                        // Invoke function
                        return function.Invoke(container);
                    }

                    // Other failures are rethrown unchanged, which keeps the original stack trace.
                    throw; 
                }
            } 
            else 
            {
                // Perform authentication
                Authenticate(container);

                // Invoke function
                return function.Invoke(container);
            }
        }

        /**
         * Determines if authentication is required.
         * @param store provider store.
         * @param e exception.
         * @eturn true, if authentication is required.
         */
        bool AuthenticationRequired(ProviderStore store, Exception e)
        {
            // UnauthorizedAccessException always counts as needing authentication. Every other
            // exception is left to the provider store to judge.
            return e is UnauthorizedAccessException ? true :
                store.AuthenticationRequired(e);
        }
    }
}
