/*
 * Extended key usage section of a template: a Critical flag and an array of usage values, each
 * written as an XML attribute.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Aladdin.EMS.Common
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class ExtendedKeyUsageTemplate
	{
		/// <summary>
		/// Starts Elements as an empty array, so new instances do not hold null there.
		/// </summary>
		public ExtendedKeyUsageTemplate()
		{
			Elements = new ExtendedKeyUsageElement[0];
		}

		[DataMember]
		public ExtendedKeyUsageElement[] Elements { get; set; }

		[DataMember]
		[XmlAttribute]
		public Boolean Critical { get; set; }
	}

	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class ExtendedKeyUsageElement
	{
		[DataMember]
		[XmlAttribute]
		public String Value { get; set; }
	}
}
