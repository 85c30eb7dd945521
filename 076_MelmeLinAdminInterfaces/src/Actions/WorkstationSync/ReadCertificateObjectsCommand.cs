/*
 * Workstation command that asks for the contents of specific certificates in one store for one
 * user. Each certificate is identified by thumbprint and, for file stores, by file name, and the
 * command carries the same path and timeout settings as the delete command.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	[DataContract]
	public class ReadCertificateObjectsCommand : WorkstationCommand {
		[DataMember]
		public int Store { get; set; }

		[DataMember]
		public string UserName { get; set; }

		[DataMember]
		public ICollection<ReadCertificateObject> NewCertificateObjects { get; set; }

		[DataMember]
		public string SyncFileCertificatesPaths { get; set; }

		[DataMember]
		public bool SyncFileCertificatesIncludeSubPaths { get; set; }

		[DataMember]
		public int SyncUserCertificatesAgentWaitTimeout { get; set; }
	}
}
