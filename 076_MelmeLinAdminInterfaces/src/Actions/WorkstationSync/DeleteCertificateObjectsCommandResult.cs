/*
 * Result of a batch delete. It holds the per-certificate outcomes, collected error messages,
 * whether the client agent timed out, and the user the delete ran for.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	[DataContract]
	public class DeleteCertificateObjectsCommandResult : WorkstationCommandResult {
		[DataMember]
		public ICollection<DeleteCertificateObjectResult> DeleteCertificateObjectResults { get; set; }

		[DataMember]
		public ICollection<string> Errors { get; set; }

		[DataMember]
		public bool ClientAgentTimeout { get; set; }

		[DataMember]
		public string UserName { get; set; }
	}
}
