/*
 * Data contract pairing an account system id with a parent object id; the empty constructor leaves
 * them 0 and null.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
	[DataContract]
	public class ContainerLink
	{
		public ContainerLink()
		{
		}

		public ContainerLink(int accountSystemId, string parentObjectId)
		{
			AccountSystemId = accountSystemId;
			ParentObjectId = parentObjectId;
		}

		[DataMember]
		public int AccountSystemId { get; set; }
		[DataMember]
		public string ParentObjectId { get; set; }
	}
}
