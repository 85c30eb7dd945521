/*
 * Defines an exception type for extension-management failures, plus the string IDs that callers
 * pass as its first constructor argument. Every constructor forwards its arguments unchanged to
 * EAPLocaleException. Each ID's value is exactly the text of its own field name.
 */
namespace MelmeLin.Common.Exceptions
{
    using System;
    using System.Security.Permissions;
    using System.Runtime.Serialization;

    using MelmeLin.Common;

    [Serializable]
    public class ExtMgrException : EAPLocaleException
    {
        public ExtMgrException(string ID, Exception InnerEx, params object[] Args)
            : base(ID, InnerEx, Args) { }
        public ExtMgrException(string ID, params object[] Args) : base(ID, Args) { }
        /// <summary>
        /// With two arguments, a second argument of type Exception binds to this overload and
        /// becomes InnerEx. Any other object binds to the params overload as the single entry in
        /// Args.
        /// </summary>
        public ExtMgrException(string ID, Exception InnerEx)
            : base(ID, InnerEx) { }
        public ExtMgrException(string ID) : base(ID) { }

        /// <summary>
        /// The .NET serialization runtime calls this constructor to rebuild the exception; it
        /// relies on the base class to restore any state.
        /// </summary>
        public ExtMgrException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        { } 
		
		#region EAP.Common error messages
		
        public static readonly string E_EAP_EXTENSION_INSTANCE_DOES_NOT_IMPLEMENT_INTERFACE = "E_EAP_EXTENSION_INSTANCE_DOES_NOT_IMPLEMENT_INTERFACE";
        public static readonly string E_EAP_EXTENSION_REGISTEREXTENSIONS_EXCEPTION = "E_EAP_EXTENSION_REGISTEREXTENSIONS_EXCEPTION";
		public static readonly string E_EAP_EXTENSION_INSTANCE_CREATION_EXCEPTION = "E_EAP_EXTENSION_INSTANCE_CREATION_EXCEPTION";

        public static readonly string E_EAP_EXTENSION_FROM_FILE_UNEXPECTED_ERROR = "E_EAP_EXTENSION_FROM_FILE_UNEXPECTED_ERROR";

        public static readonly string E_EAP_EXTENSION_RESOLVE_EXCEPTION = "E_EAP_EXTENSION_RESOLVE_EXCEPTION";
        public static readonly string E_EAP_EXTENSION_ALL_RESOLVE_EXCEPTION = "E_EAP_EXTENSION_ALL_RESOLVE_EXCEPTION";
        public static readonly string E_EAP_EXTENSION_RESOLVE_BY_NAME_EXCEPTION = "E_EAP_EXTENSION_RESOLVE_BY_NAME_EXCEPTION";

        #endregion

    }
}
