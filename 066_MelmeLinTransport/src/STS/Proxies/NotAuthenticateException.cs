/*
 * Exception for a proxy that is not authenticated, built from a message alone or from a message
 * plus an inner cause.
 */
using System;

namespace MelmeLin.Transport.STS.Proxies
{
    public class NotAuthenticateException : Exception
    {
        public NotAuthenticateException(string proxyClassIsNotAuthenticated) : base(proxyClassIsNotAuthenticated) { }

        public NotAuthenticateException(string message, Exception inner) : base(message, inner) { }
    }
}
