/*
 * Certificate policies section of a template: a Critical flag written as an XML attribute under
 * XmlSerializer, and an array of policy values.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Aladdin.EMS.Common
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class CertificatePoliciesTemplate
	{
		/// <summary>
		/// New instances start with an empty array rather than null.
		/// </summary>
		public CertificatePoliciesTemplate()
		{
			Elements = new CertificatePolicyElement[0];
		}

		[DataMember]
		[XmlAttribute]
		public Boolean Critical { get; set; }

		[DataMember]
		public CertificatePolicyElement[] Elements { get; set; }
	}

	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class CertificatePolicyElement
	{
		[DataMember]
		[XmlAttribute]
		public String Value { get; set; }
	}
}
