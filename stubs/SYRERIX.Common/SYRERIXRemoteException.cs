// Stand-in for SYRERIX.Common.SYRERIXRemoteException (SYRERIX framework, not in the tree):
// an exception thrown across an AppDomain boundary, so it must be serializable.
using System;
using System.Runtime.Serialization;

namespace SYRERIX.Common
{
    [Serializable]
    public class SYRERIXRemoteException : Exception
    {
        public SYRERIXRemoteException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected SYRERIXRemoteException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
