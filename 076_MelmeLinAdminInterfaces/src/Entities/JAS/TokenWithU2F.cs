/*
 * Extends Token with a U2F token property and supplies fixed identifiers plus column metadata for
 * sorting U2F token lists. Params lists the sortable column names and SortPropertyInfo entries
 * that carry a localized display name, value type and display position.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.JAS;

namespace MelmeLin.Admin.Interfaces.Entities.JAS
{
    using MelmeLin.Common.SmartList;
    using Localization;

    public class TokenWithU2f : Token
    {
		#region Свойства

        [DataMember]
        public U2fToken U2fToken { get; set; }

		#endregion

        public TokenWithU2f()
        {
        }

        /// <summary>
        /// Fixed GUID-format strings; they are static readonly fields, not constants.
        /// </summary>
        public static readonly string TokenModelId_U2f = "00111255-661C-1253-77E1-AB38EE15FA67";
        public static readonly string AppletTypeId_U2f = "91111219-661C-AA53-3BE1-3B38EE15FA69";

        public static class Params
        {
            public const string ExternalId = "ExternalId";

            public const string UserName = "UserName";

            public const string AppId = "AppId";

            public const string Enabled = "Enabled";

            public const string CreatedDate = "CreatedDate";

            public const string ModifiedDate = "ModifiedDate";

            /// <summary>
            /// CreatedDate is the default sort and shows at position 5; this same instance is
            /// placed in SortPropertyInfos, so both refer to one object.
            /// </summary>
            public static readonly SortPropertyInfo DefaultSortPropertyInfo = new SortPropertyInfo("CreatedDate", "CreatedDate", DisplayNames.U2F_TOKEN_CREATED_DATE, typeof(DateTime?))
            {
                DefaultSort = true,
                VisibleIndex = 5
            };

            /// <summary>
            /// Entries run in VisibleIndex order 1 to 5, and ModifiedDate sets no VisibleIndex.
            /// Each entry passes the same string as its first two arguments, matching the constants
            /// above.
            /// </summary>
            public static readonly SortPropertyInfo[] SortPropertyInfos = new[]
            {
                new SortPropertyInfo("ExternalId", "ExternalId", DisplayNames.U2F_TOKEN_EXTERNAL_ID, typeof(string))
                {
                    VisibleIndex = 1
                },
                new SortPropertyInfo("UserName", "UserName", DisplayNames.U2F_TOKEN_USER_NAME, typeof(string))
                {
                    VisibleIndex = 2
                },
                new SortPropertyInfo("AppId", "AppId", DisplayNames.U2F_TOKEN_APP_ID, typeof(string))
                {
                    VisibleIndex = 3
                },
                new SortPropertyInfo("Enabled", "Enabled", DisplayNames.U2F_TOKEN_ENABLED, typeof(bool))
                {
                    VisibleIndex = 4
                },
                DefaultSortPropertyInfo,
                new SortPropertyInfo("ModifiedDate", "ModifiedDate", DisplayNames.U2F_TOKEN_MODIFIED_DATE, typeof(DateTime?))
            };
        }
    }
}
