/*
 * Contract linking a property of one field to a property of another, with an invert flag. Every
 * member is optional on the wire.
 */
#region using

using System.Runtime.Serialization;

#endregion

namespace MelmeLin.Admin.Interfaces.UserInput
{
	[DataContract]
	public class DependencyField
	{
		[DataMember(IsRequired = false)]
		public string DependencyId { get; set; }

		[DataMember(IsRequired = false)]
		public string ChangedPropertyName { get; set; }

		[DataMember(IsRequired = false)]
		public string DependencyPropertyName { get; set; }

		[DataMember(IsRequired = false)]
		public bool Invert { get; set; }
	}
}
