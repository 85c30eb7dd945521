/*
 * Describes one group read from an external account system as a serializable record. It also has
 * two static helpers: a localized display name for a group that no longer exists, and the list of
 * columns that group lists can be sorted by.
 */
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Common.AccountSystem
{
    [DataContract]
	public class ExternalGroup : IAccountSystemObject
	{
        [DataMember]
        public int AccountSystemId { get; set; }
        [DataMember]
        public string ExternalId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string ParentObjectId { get; set; }
        [DataMember]
        public string ParentObjectName { get; set; }

        public static string FormatDeletedGroupName(string groupId)
        {
            // The group id fills the placeholder in the localized format string from Messages.
            return string.Format(Messages.ExternalGroup_FormatDeletedGroupName, groupId);
        }

        /// <summary>
        /// Group lists offer a single sort column, which pairs the Name property with the key
        /// "name" and a localized label.
        /// </summary>
        public static readonly SortPropertyInfo[] SortParameters = new[]
                    {
                        new SortPropertyInfo(nameof(ExternalGroup.Name), "name", Messages.I_EAP_COMMON_GROUP_NAME, null)
                    };
	}
}
