/*
 * Defines a serializable exception carrying one of two string IDs, with optional format arguments
 * and inner exception; each constructor passes its arguments unchanged to the EAPLocaleException
 * base and adds no state of its own.
 */
namespace Aladdin.EMS.Common.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    using MelmeLin.Common;
    #region class CertAuthorityManagerException

    [Serializable()]
    public class CertAuthorityManagerException : EAPLocaleException
    {
        /// <summary>
        /// As in the adapter exception, each value is the field's own name, read at run time
        /// because the field is static readonly, not const.
        /// </summary>
        public static readonly string E_EMS_CERT_AUTHORITY_GENERIC = "E_EMS_CERT_AUTHORITY_GENERIC";
        public static readonly string E_EMS_CERT_AUTHORITY_ADAPTER_NOT_FOUND = "E_EMS_CERT_AUTHORITY_ADAPTER_NOT_FOUND";

        #region конструкторы

        public CertAuthorityManagerException(string ID, Exception InnerEx, params object[] Args)
            : base(ID, InnerEx, Args)
        { }

        public CertAuthorityManagerException(string ID, params object[] Args)
            : base(ID, Args)
        { }

        public CertAuthorityManagerException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        { }


        /// <summary>
        /// Overloads resolve the same way here: an ID alone binds to this constructor, and an ID
        /// with an exception binds to the (ID, InnerEx) one.
        /// </summary>
        public CertAuthorityManagerException(string ID)
            : base(ID)
        { }

        /// <summary>Constructor for RemoteObject.</summary>
        ///
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        /// <exception cref="System.Security.SecurityException">If inheritence security check fails.</exception>
        public CertAuthorityManagerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #endregion
    }

    #endregion
}
