/*
 * Defines an exception whose identity is a string ID taken from the public fields below, plus
 * optional format arguments and an optional inner exception, all handed unchanged to the
 * EAPLocaleException base. Callers pick an ID field, pick the constructor overload that matches
 * what else they hold, and throw. The class adds no state or behaviour of its own beyond
 * serialization support.
 */
namespace Aladdin.EMS.Common.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    using MelmeLin.Common;
    #region class CertAuthorityAdapterException

	/// <summary>
	/// Serializable, together with the (SerializationInfo, StreamingContext) constructor below,
	/// lets a formatter rebuild the exception after serialization; a subclass that adds fields
	/// would have to write and read them itself.
	/// </summary>
	[Serializable()]
	public class CertAuthorityAdapterException : EAPLocaleException
	{
        /// <summary>
        /// Each ID field holds a string equal to its own name, so the ID reaching the base reads as
        /// is; being static readonly rather than const, the values are read at run time instead of
        /// being copied into calling assemblies.
        /// </summary>
        public static readonly string E_EMS_CA_ADAPTER_SUBMIT_CERT_REQUEST_ERROR = "E_EMS_CA_ADAPTER_SUBMIT_CERT_REQUEST_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_CHECK_CERT_REQUEST_STATUS_ERROR = "E_EMS_CA_ADAPTER_CHECK_CERT_REQUEST_STATUS_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_DENY_CERT_REQUEST_ERROR = "E_EMS_CA_ADAPTER_DENY_CERT_REQUEST_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_ISSUE_CERT_REQUEST_ERROR = "E_EMS_CA_ADAPTER_ISSUE_CERT_REQUEST_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_REVOKE_CERT_ERROR = "E_EMS_CA_ADAPTER_REVOKE_CERT_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_GET_CERT_STATE_ERROR = "E_EMS_CA_ADAPTER_GET_CERT_STATE_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_ENABLE_CERT_ERROR = "E_EMS_CA_ADAPTER_ENABLE_CERT_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_DISABLE_CERT_ERROR = "E_EMS_CA_ADAPTER_DISABLE_CERT_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_PUBLISH_CRL_ERROR = "E_EMS_CA_ADAPTER_PUBLISH_CRL_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_GET_CA_LIST_ERROR = "E_EMS_CA_ADAPTER_GET_CA_LIST_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_GET_CA_TEMPLATES_ERROR = "E_EMS_CA_ADAPTER_GET_CA_TEMPLATES_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_SIGN_DATA_ERROR = "E_EMS_CA_ADAPTER_SIGN_DATA_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_CERT_NOT_EXIST_AT_CA = "E_EMS_CA_ADAPTER_CERT_NOT_EXIST_AT_CA";
        public static readonly string E_EMS_CA_ADAPTER_NOT_SUPPORTED_SIGN_TYPE = "E_EMS_CA_ADAPTER_NOT_SUPPORTED_SIGN_TYPE";
        public static readonly string E_EMS_CA_ADAPTER_GET_CA_LIST_ERROR_SIMPLE = "E_EMS_CA_ADAPTER_GET_CA_LIST_ERROR_SIMPLE";
        public static readonly string E_EMS_CA_ADAPTER_GET_ARCHIVED_CERTS_LIST_ERROR = "E_EMS_CA_ADAPTER_GET_ARCHIVED_CERTS_LIST_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_GET_ARCHIVED_KEY_ERROR = "E_EMS_CA_ADAPTER_GET_ARCHIVED_KEY_ERROR";
        public static readonly string E_EMS_CA_ADAPTER_CONNECTION_ERROR = "E_EMS_CA_ADAPTER_CONNECTION_ERROR";
        /// <summary>
        /// These last fields use other name prefixes but keep the same rule of value equal to field
        /// name.
        /// </summary>
        public static readonly string E_EMS_CPCA_ADAPTER_KEY_DEF_ID_NOT_SET = "E_EMS_CPCA_ADAPTER_KEY_DEF_ID_NOT_SET";
        public static readonly string E_EMS_CPCA_ADAPTER_KEY_DEF_ID_NOT_FOUND_FORMAT = "E_EMS_CPCA_ADAPTER_KEY_DEF_ID_NOT_FOUND_FORMAT";
        public static readonly string E_EMS_VIPNET_ADAPTER_WEB_SERVICE_TIMEOUT = "E_EMS_VIPNET_ADAPTER_WEB_SERVICE_TIMEOUT";
        public static readonly string E_EMS_VIPNET_ADAPTER_AUTH_CERT_ERROR = "E_EMS_VIPNET_ADAPTER_AUTH_CERT_ERROR";
        public static readonly string E_EMS_VIPNET_ADAPTER_SIGN_CERT_ERROR = "E_EMS_VIPNET_ADAPTER_SIGN_CERT_ERROR";

        #region конструкторы

		/// <summary>
		/// Overload resolution keeps the arguments apart: new CertAuthorityAdapterException(id, ex)
		/// binds to the (ID, InnerEx) overload, not this one, because a non-expanded form wins the
		/// tie; casting ex to object sends it to the (ID, Args) overload as a format argument
		/// instead.
		/// </summary>
		public CertAuthorityAdapterException(string ID, Exception InnerEx, params object[] Args)
			: base(ID, InnerEx, Args)
		{ }

		public CertAuthorityAdapterException(string ID, params object[] Args)
			: base(ID, Args)
		{ }

		public CertAuthorityAdapterException(string ID, Exception InnerEx)
			: base(ID, InnerEx)
		{ }


		/// <summary>
		/// A call with only an ID lands here rather than on the params overload with an empty
		/// array, since the non-expanded form is preferred.
		/// </summary>
		public CertAuthorityAdapterException(string ID)
			: base(ID)
		{ }

		/// <summary>Constructor for RemoteObject.</summary>
		///
		/// <param name="info">The SerializationInfo to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		/// <exception cref="System.Security.SecurityException">If inheritence security check fails.</exception>
		public CertAuthorityAdapterException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		#endregion
    }

	#endregion
}
