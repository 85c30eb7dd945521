/*
 * Defines an exception for application management errors, identified by string IDs, whose
 * constructors forward the ID, optional inner exception and format arguments unchanged to
 * EAPLocaleException.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    [Serializable]
    public class ApplicationMgrException : EAPLocaleException
    {
        /// <summary>
        /// Each ID's value is identical to its field name; these can be passed as the ID argument
        /// of the constructors below.
        /// </summary>
        public static readonly string E_EAP_APPLICATION_GET_LIST = "E_EAP_APPLICATION_GET_LIST";
        public static readonly string E_EAP_APPLICATION_ADD = "E_EAP_APPLICATION_ADD";
        public static readonly string E_EAP_APPLICATION_UPDATE_NOTEXIST = "E_EAP_APPLICATION_UPDATE_NOTEXIST";
        public static readonly string E_EAP_APPLICATION_UPDATE_ERROR = "E_EAP_APPLICATION_UPDATE_ERROR";

        public ApplicationMgrException(string ID, Exception InnerEx, params object[] Args) : base(ID, InnerEx, Args) { }
        public ApplicationMgrException(string ID, params object[] Args) : base(ID, Args) { }
        public ApplicationMgrException(string ID, Exception InnerEx) : base(ID, InnerEx) { }
        public ApplicationMgrException(string ID) : base(ID) { }
        /// <summary>
        /// This is the standard .NET serialization constructor, used when a serialized instance is
        /// rebuilt; it only forwards to the base.
        /// </summary>
        public ApplicationMgrException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
