/*
 * Serializable data contract holding a connector's id, name and description plus a boolean license
 * status flag.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
	[DataContract]
	public class ConnectorInfo
	{
		[DataMember]
		public string Id { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public bool LicenseStatus { get; set; }
	}
}
