/*
 * Defines the exception for printing-manager failures, forwarding each constructor unchanged to
 * EAPLocaleException. Its public string fields are the IDs it is raised with, and each holds its
 * own field name as its value.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    [Serializable]
    public class PrintingMgrException : EAPLocaleException
    {
        /// <summary>
        /// ID, the inner exception and Args pass straight to the base; any use of Args is decided
        /// there.
        /// </summary>
        public PrintingMgrException(string ID, Exception InnerEx, params object[] Args)
            : base(ID, InnerEx, Args)
        {
        }

        public PrintingMgrException(string ID, params object[] Args)
            : base(ID, Args)
        {
        }

        public PrintingMgrException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        {
        }

        public PrintingMgrException(string ID)
            : base(ID)
        {
        }

        /// <summary>
        /// The serialization constructor lets the [Serializable] exception be rebuilt from
        /// serialized data.
        /// </summary>
        public PrintingMgrException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region public static members
        /// <summary>
        /// Static readonly rather than const, so other assemblies read these values at run time
        /// instead of copying them in when they are compiled.
        /// </summary>
        public static readonly string E_EAP_PRINTING_GET_TEMPLATE_TYPES_FAILED =
                "E_EAP_PRINTING_GET_TEMPLATE_TYPES_FAILED";

        public static readonly string E_EAP_PRINTING_CREATE_TEMPLATE =
                "E_EAP_PRINTING_CREATE_TEMPLATE";

        /// <summary>
        /// Separates a missing template type from a failed lookup of the list of types.
        /// </summary>
        public static readonly string E_EAP_PRINTING_TEMPLATE_TYPE_NOT_EXIST =
                "E_EAP_PRINTING_TEMPLATE_TYPE_NOT_EXIST";

        public static readonly string E_EAP_PRINTING_TEMPLATE_DUPLICATE_NAME =
                "E_EAP_PRINTING_TEMPLATE_DUPLICATE_NAME";

        public static readonly string E_EAP_PRINTING_GET_TEMPLATES_FAILED =
                "E_EAP_PRINTING_GET_TEMPLATES_FAILED";

        public static readonly string E_EAP_PRINTING_GET_TEMPLATE_FAILED =
                "E_EAP_PRINTING_GET_TEMPLATE_FAILED";

        /// <summary>
        /// The not-exist ID separates an absent template from a failed read of a template or of its
        /// data.
        /// </summary>
        public static readonly string E_EAP_PRINTING_TEMPLATE_NOT_EXIST =
                "E_EAP_PRINTING_TEMPLATE_NOT_EXIST";

        public static readonly string E_EAP_PRINTING_GET_TEMPLATE_DATA_FAILED =
                "E_EAP_PRINTING_GET_TEMPLATE_DATA_FAILED";

        public static readonly string E_EAP_PRINTING_TEMPLATE_UPDATE_FAILED =
                "E_EAP_PRINTING_TEMPLATE_UPDATE_FAILED";

        public static readonly string E_EAP_PRINTING_TEMPLATE_DELETE_FAILED =
                "E_EAP_PRINTING_TEMPLATE_DELETE_FAILED";

        public static readonly string E_EAP_PRINTING_MAKE_DOCUMENT_FAILED =
                "E_EAP_PRINTING_MAKE_DOCUMENT_FAILED";

        /// <summary>
        /// The document IDs cover a failed build and a print request that is not supported.
        /// </summary>
        public static readonly string E_EAP_PRINTING_DOCUMENT_PRINT_IS_NOT_SUPPORTED =
                "E_EAP_PRINTING_DOCUMENT_PRINT_IS_NOT_SUPPORTED";

        /// <summary>
        /// The last three IDs carry the MGR segment and cover bookmark indexes, custom user
        /// attributes and configuration parameters.
        /// </summary>
        public static readonly string E_EAP_PRINTING_MGR_CONFIG_INVALID_BOOKMARK_INDEXES =
                "E_EAP_PRINTING_MGR_CONFIG_INVALID_BOOKMARK_INDEXES";

        public static readonly string E_EAP_PRINTING_MGR_GET_CUSTOM_USER_ATTRS_ERROR =
                "E_EAP_PRINTING_MGR_GET_CUSTOM_USER_ATTRS_ERROR";

        public static readonly string E_EAP_PRINTING_MGR_INVALID_CONFIG_PARAMETER =
                "E_EAP_PRINTING_MGR_INVALID_CONFIG_PARAMETER";
        #endregion
    }
}
