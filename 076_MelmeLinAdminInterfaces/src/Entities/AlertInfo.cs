/*
 * Data contract that carries an AlertObjectType and an AlertType together with an integer Count.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Entities
{
	[DataContract]
    public class AlertInfo
    {
		[DataMember]
		public AlertObjectType AlertObjectType { get; set; }
		[DataMember]
		public AlertType AlertType { get; set; }
		[DataMember]
		public int Count { get; set; }
	}
}
