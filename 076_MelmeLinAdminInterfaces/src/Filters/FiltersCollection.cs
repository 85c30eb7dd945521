// Written for this build: the filter groups of a profile container, kept in its Filter column as XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MelmeLin.Admin.Interfaces.Filters
{
	/// <summary>
	/// Groups round-trip through a Filters root with one Group element per group, which carries Id,
	/// Type and an optional Name attribute; nothing inside a group is read or written.
	/// </summary>
	public class FiltersCollection : List<FilterGroup>
	{
		public static FiltersCollection FromString(string xml)
		{
			FiltersCollection filters = new FiltersCollection();
			// A null or empty column gives an empty collection, not an error.
			if (string.IsNullOrEmpty(xml))
				return filters;
			foreach (XElement group in XElement.Parse(xml).Elements("Group"))
			{
				// Enum.Parse throws when Type is missing or names no GroupType member; a missing
				// Name leaves GroupName null.
				filters.Add(new FilterGroup((string)group.Attribute("Id"), (GroupType)Enum.Parse(typeof(GroupType), (string)group.Attribute("Type")))
				{
					GroupName = (string)group.Attribute("Name")
				});
			}
			return filters;
		}

		public string ToXmlString()
		{
			// A null GroupName leaves the Name attribute out, because XElement skips null content.
			return new XElement("Filters", this.Select(group => new XElement("Group",
				new XAttribute("Id", group.GroupId),
				new XAttribute("Type", group.Group),
				group.GroupName == null ? null : new XAttribute("Name", group.GroupName)))).ToString(SaveOptions.DisableFormatting);
		}
	}
}
