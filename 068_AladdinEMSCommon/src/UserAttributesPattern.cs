/*
 * User attributes section of a template: an array of elements, each mapping a profile OID to a
 * source and value held as XML attributes.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Aladdin.EMS.Common
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class UserAttributesTemplate
	{
		/// <summary>
		/// Elements starts as an empty array for new instances.
		/// </summary>
		public UserAttributesTemplate()
		{
			Elements = new UserAttributeTemplateElement[0];
		}

		[DataMember]
		public UserAttributeTemplateElement[] Elements { get; set; }
	}

	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class UserAttributeTemplateElement
	{
		[DataMember]
		[XmlAttribute]
		public String ProfileOid { get; set; }

		[DataMember]
		[XmlAttribute]
		public String Source { get; set; }
		[DataMember]
		[XmlAttribute]
		public String Value { get; set; }
	}
}
