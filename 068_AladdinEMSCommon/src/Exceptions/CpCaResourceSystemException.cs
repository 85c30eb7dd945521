/*
 * Defines a serializable exception identified by one of ten string IDs, with the same five
 * constructors as the other exception classes here, all forwarding their arguments unchanged to
 * EAPLocaleException. Throwers choose an ID field and the overload matching whatever inner
 * exception and format arguments they hold.
 */
namespace Aladdin.EMS.Common.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    using MelmeLin.Common;
    #region CpCaResourceSystemException
    /// <summary>
    /// Marked Serializable so the SerializationInfo constructor at the end can rebuild instances
    /// after serialization, as in the sibling exceptions.
    /// </summary>
    [Serializable]
    public class CpCaResourceSystemException : EAPLocaleException
    {
        /// <summary>
        /// Each value repeats its field's name, so the ID stays readable wherever it is logged or
        /// compared, and a new ID keeps the set consistent only by following that pattern.
        /// </summary>
        public static readonly string E_EMS_CPCA_GET_EXTERNAL_USER_ERROR = "E_EMS_CPCA_GET_EXTERNAL_USER_ERROR";
        public static readonly string E_EMS_CPCA_GET_EXTERNAL_USERS_LIST_ERROR = "E_EMS_CPCA_GET_EXTERNAL_USERS_LIST_ERROR";
        public static readonly string E_EMS_CPCA_GET_ACCOUNT_IS_LOCKED_ERROR = "E_EMS_CPCA_GET_ACCOUNT_IS_LOCKED_ERROR";
        public static readonly string E_EMS_CPCA_CHECK_OBJECT_SCOPE_ERROR = "E_EMS_CPCA_CHECK_OBJECT_SCOPE_ERROR";
        public static readonly string E_EMS_CPCA_CHECK_CONNECTION_ERROR = "E_EMS_CPCA_CHECK_CONNECTION_ERROR";
        public static readonly string E_EMS_CPCA_NON_UNIQUE_PRIMARY_KEY = "E_EMS_CPCA_NON_UNIQUE_PRIMARY_KEY";
        public static readonly string E_EMS_CPCA_USER_ATTRIBUTE_IS_ABSENT = "E_EMS_CPCA_USER_ATTRIBUTE_IS_ABSENT";
        public static readonly string E_EMS_CPCA_CONTAINER_ATTRIBUTE_IS_ABSENT = "E_EMS_CPCA_CONTAINER_ATTRIBUTE_IS_ABSENT";
        public static readonly string E_EMS_CPCA_GROUP_ATTRIBUTE_IS_ABSENT = "E_EMS_CPCA_GROUP_ATTRIBUTE_IS_ABSENT";
        public static readonly string E_EMS_CPCA_USER_NOT_FOUND = "E_EMS_CPCA_USER_NOT_FOUND";

        #region конструкторы
        
        /// <summary>
        /// конструктор
        /// </summary>
        public CpCaResourceSystemException(string id, Exception innerEx, params object[] args)
			: base(id, innerEx, args)	
		{}
		
        /// <summary>
        /// конструктор
        /// </summary>
        public CpCaResourceSystemException(string id, params object[] args)
			: base(id, args)
		{}

        /// <summary>
        /// конструктор
        /// </summary>
        public CpCaResourceSystemException(string id, Exception innerEx)
			: base(id, innerEx)
		{}

        /// <summary>
        /// конструктор
        /// </summary>
        public CpCaResourceSystemException(string id)
			: base(id)
		{}

        /// <summary>
        /// конструктор для сериализации 
        /// </summary>
        public CpCaResourceSystemException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}

        #endregion
    }
    #endregion
}
