/*
 * Subject DN section of a template: an array of elements, each giving an OID, display name,
 * profile OID, source and value as XML attributes.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Aladdin.EMS.Common
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class SubjectTemplate
	{
		/// <summary>
		/// Elements starts empty, not null, for instances built with new.
		/// </summary>
		public SubjectTemplate()
		{
			Elements = new SubjectTemplateElement[0];
		}

		[DataMember]
		public SubjectTemplateElement[] Elements { get; set; }
	}

	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class SubjectTemplateElement
	{
		[DataMember]
		[XmlAttribute]
		public String Oid { get; set; }
		[DataMember]
		[XmlAttribute]
		public String DisplayName { get; set; }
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
