/*
 * Workstation command that requests installed certificates. It carries a Stores value, the
 * file-certificate path settings and an agent wait timeout, but no user name.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	[DataContract]
	public class EnumCertificateObjectsCommand : WorkstationCommand {
		[DataMember] 
		public int Stores { get; set; }

		[DataMember]
		public string SyncFileCertificatesPaths { get; set; }

		[DataMember]
		public bool SyncFileCertificatesIncludeSubPaths { get; set; }

		[DataMember]
		public int SyncUserCertificatesAgentWaitTimeout { get; set; }
	}
}
