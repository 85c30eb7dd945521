/*
 * Workstation command that asks for a batch of certificates in one store to be deleted for one
 * user. It also carries the file-certificate search paths, whether subfolders are included, and
 * how long to wait for the client agent.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	[DataContract]
	public class DeleteCertificateObjectsCommand : WorkstationCommand {
		[DataMember]
		public int Store { get; set; }

		[DataMember]
		public string UserName { get; set; }

		[DataMember]
		public ICollection<DeleteCertificateObject> DeletedCertificateObjects { get; set; }

		[DataMember]
		public string SyncFileCertificatesPaths { get; set; }

		[DataMember]
		public bool SyncFileCertificatesIncludeSubPaths { get; set; }

		[DataMember]
		public int SyncUserCertificatesAgentWaitTimeout { get; set; }
	}
}
