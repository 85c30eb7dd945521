/*
 * Result of certificate enumeration. It holds the installed certificates with their store,
 * thumbprint, file and user, plus error messages, an agent timeout flag, and a list of user names
 * rather than a single UserName.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	[DataContract]
	public class EnumCertificateObjectsCommandResult : WorkstationCommandResult {
		[DataMember]
		public ICollection<InstalledCertificateObject> InstalledCertificateObjects { get; set; }
		
		[DataMember] 
		public ICollection<string> Errors { get; set; }

		[DataMember]
		public bool ClientAgentTimeout { get; set; }

		[DataMember]
		public ICollection<string> UserNames { get; set; }
	}
}
