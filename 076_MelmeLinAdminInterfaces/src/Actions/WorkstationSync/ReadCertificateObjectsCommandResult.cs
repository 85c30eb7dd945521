/*
 * Result of a certificate read. It holds each certificate's content, including its body bytes and
 * private-key flag, plus error messages, an agent timeout flag and the user the read was made for.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	[DataContract]
	public class ReadCertificateObjectsCommandResult : WorkstationCommandResult {
		[DataMember]
		public ICollection<InstalledCertificateObjectContent> InstalledCertificateObjectContents { get; set; }
		
		[DataMember]
		public ICollection<string> Errors { get; set; }

		[DataMember]
		public bool ClientAgentTimeout { get; set; }

		[DataMember]
		public string UserName { get; set; }
	}
}
