/*
 * Holds a list of external CAs, each with an id, raw certificate bytes and a display name, and
 * converts the whole list to and from a string through SerializationHelpers.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common;

namespace Aladdin.EMS.Common
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class ExternalCertAuthorityInfo
	{
		[DataMember]
		public String Id { get; set; }
		[DataMember]
		public Byte[] Certificate { get; set; }
		[DataMember]
		public String DisplayName { get; set; }
	}

	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class ExternalCertAuthorities
	{
		/// <summary>
		/// A new list starts empty instead of null.
		/// </summary>
		public ExternalCertAuthorities()
		{
			CertAuthorities = new ExternalCertAuthorityInfo[0];
		}

		[DataMember]
		public ExternalCertAuthorityInfo[] CertAuthorities { get; set; }

		/// <summary>
		/// Inverse of SaveToString: the string that SaveToString returns can be read back here.
		/// </summary>
		public static ExternalCertAuthorities CreateFromString(String xml)
		{
			return SerializationHelpers.Deserialize<ExternalCertAuthorities>(xml);
		}

		public String SaveToString()
		{
			return SerializationHelpers.Serialize(this);
		}
	}
}
