/*
 * Filter group identified by a required non-empty id, whose global-or-local type is exposed both
 * as a flag and as a localized display name.
 */
using System;
using MelmeLin.Admin.Interfaces.Localization;

namespace MelmeLin.Admin.Interfaces.Filters
{
	public class FilterGroup
	{
		public string GroupName;
		private readonly GroupType m_GroupType;
		private readonly string m_GroupId;

		public FilterGroup(string groupId, GroupType groupType)
		{
			// Rejecting null and empty ids here means the read-only GroupId is never null or
			// empty.
			if (string.IsNullOrEmpty(groupId))
			{
				throw new ArgumentException("Group id can not be null or empty");
			}

			m_GroupId = groupId;
			m_GroupType = groupType;
		}

		public string GroupId
		{
			get { return m_GroupId; }
		}

		public bool IsGlobalGroup
		{
			get { return m_GroupType == GroupType.Global; }
		}

		public GroupType Group
		{
			get { return m_GroupType; }
		}

		public string GroupTypeName
		{
			get
			{
				return IsGlobalGroup ? Messages.I_EAP_COMMON_GLOBAL : Messages.I_EAP_COMMON_LOCAL;
			}
		}
	}
}
