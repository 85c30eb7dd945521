/*
 * Defines the exception for workstation synchronization failures, forwarding each constructor to
 * EAPLocaleException and exposing the IDs it is raised with. Each ID holds its own field name as
 * its value.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    [Serializable]
    public class WorkstationSyncMgrException : EAPLocaleException
    {
        public WorkstationSyncMgrException(string ID, Exception InnerEx, params object[] Args) : base(ID, InnerEx, Args)
        {
        }

        public WorkstationSyncMgrException(string ID, params object[] Args) : base(ID, Args)
        {
        }

        public WorkstationSyncMgrException(string ID, Exception InnerEx) : base(ID, InnerEx)
        {
        }

        public WorkstationSyncMgrException(string ID) : base(ID)
        {
        }

        /// <summary>
        /// The serialization constructor lets the [Serializable] exception be rebuilt from
        /// serialized data.
        /// </summary>
        public WorkstationSyncMgrException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region public static members

        /// <summary>
        /// The two configuration IDs separate more than one sync profile from none at all.
        /// </summary>
        public static readonly string E_EAP_WM_CONFIG_ERROR_MULTIPLE_SYNC_PROFILE =
                "E_EAP_WM_CONFIG_ERROR_MULTIPLE_SYNC_PROFILE";

        public static readonly string E_EAP_WM_CONFIG_ERROR_NO_SYNC_PROFILE =
            "E_EAP_WM_CONFIG_ERROR_NO_SYNC_PROFILE";

        public static readonly string E_EAP_WM_NO_CRYPTO_DEVICE_LICENCE =
            "E_EAP_WM_NO_CRYPTO_DEVICE_LICENCE";

        /// <summary>
        /// The responsible-user IDs separate a user who cannot be found from one who exists but is
        /// disabled.
        /// </summary>
        public static readonly string E_EAP_WM_RESPONSIBLE_USER_NOT_FOUND =
           "E_EAP_WM_RESPONSIBLE_USER_NOT_FOUND";

        public static readonly string E_EAP_WM_RESPONSIBLE_USER_IS_DISABLED =
            "E_EAP_WM_RESPONSIBLE_USER_IS_DISABLED";

        public static readonly string E_EAP_WM_WORKSTATION_SYNC_STUB_TOKEN_FAILED =
            "E_EAP_WM_WORKSTATION_SYNC_STUB_TOKEN_FAILED";
        #endregion
    }
}
