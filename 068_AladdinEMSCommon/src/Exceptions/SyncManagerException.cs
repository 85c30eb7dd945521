/*
 * Defines an exception that carries a string ID, optionally with an inner exception and format
 * arguments, and forwards each of these unchanged to EAPLocaleException. It also defines a set of
 * static ID strings to pass as that ID.
 */
using System;
using System.Runtime.Serialization;

using MelmeLin.Common;

namespace Aladdin.EMS.Common.Exceptions
{
    #region SyncManagerException
    [Serializable]
    public class SyncManagerException : EAPLocaleException
    {
        /// <summary>
        /// This class adds no state of its own, so the base class decides how the ID and arguments
        /// are used.
        /// </summary>
        public SyncManagerException(string ID, Exception InnerEx, params object[] Args )
            : base( ID, InnerEx, Args )
        {
        }

        public SyncManagerException(string ID, params object[] Args)
            : base(ID, Args)
        {
        }

        public SyncManagerException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        {
        }

        public SyncManagerException(string ID)
            : base(ID)
        {
        }

        /// <summary>
        /// Deserialization constructor for the Serializable attribute, which lets the exception be
        /// rebuilt from stored data by the base class.
        /// </summary>
        public SyncManagerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

		#region Constants
		/// <summary>
		/// The value of each ID field equals the field's own name.
		/// </summary>
		public static readonly string E_EMS_TOKEN_OBJECT_LOCK_CA_ERROR = "E_EMS_TOKEN_OBJECT_LOCK_CA_ERROR";
		public static readonly string E_EMS_TOKEN_OBJECT_UNLOCK_CA_ERROR = "E_EMS_TOKEN_OBJECT_UNLOCK_CA_ERROR";
        public static readonly string E_EMS_TOKEN_OBJECT_REVOKE_CA_ERROR = "E_EMS_TOKEN_OBJECT_REVOKE_CA_ERROR";
        public static readonly string E_EMS_CS_NOT_MOUNTED = "E_EMS_CS_NOT_MOUNTED";
        public static readonly string E_EMS_SYNC_MANAGER_PROFILES_VALIDATION_ERROR = "E_EMS_SYNC_MANAGER_PROFILES_VALIDATION_ERROR";
        public static readonly string E_EMS_SYNC_MANAGER_USER_CONTAINER_NOT_FOUND_IN_CACHE = "E_EMS_SYNC_MANAGER_USER_CONTAINER_NOT_FOUND_IN_CACHE";
        public static readonly string E_EMS_NORTAVIOVIDER_NOT_FOUND = "E_EMS_NORTAVIOVIDER_NOT_FOUND";
        #endregion
    }
    #endregion
}
