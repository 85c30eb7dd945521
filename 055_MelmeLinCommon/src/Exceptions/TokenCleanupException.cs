/*
 * Defines the exception for token-cleanup failures, forwarding all five constructors to
 * EAPLocaleException. It declares no ID constants, so callers supply the ID string themselves.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    [Serializable]
    public class TokenCleanupException : EAPLocaleException
    {
        public TokenCleanupException(string ID, Exception InnerEx, params object[] Args)
            : base(ID, InnerEx, Args)
        {
        }

        public TokenCleanupException(string ID, params object[] Args)
            : base(ID, Args)
        {
        }

        public TokenCleanupException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        {
        }

        public TokenCleanupException(string ID)
            : base(ID)
        {
        }

        /// <summary>
        /// Lets the [Serializable] exception be rebuilt from serialized data.
        /// </summary>
        public TokenCleanupException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        
    }
}
