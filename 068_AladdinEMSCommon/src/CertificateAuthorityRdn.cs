/*
 * Data contract for one RDN attribute of a CA: its OID, internal and display names, and the
 * UseInRdn and UserInProfile flags, carried as given.
 */
using System;
using System.Runtime.Serialization;

namespace Aladdin.EMS.Common
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class CertificateAuthorityRdn
	{
		[DataMember]
		public String Oid { get; set; }

		[DataMember]
		public String Name { get; set; }
		[DataMember]
		public String DisplayName { get; set; }
		[DataMember]
		public Boolean UseInRdn { get; set; }

		[DataMember]
		public Boolean UserInProfile { get; set; }
	}
}
