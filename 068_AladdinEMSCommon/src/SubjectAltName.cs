/*
 * Subject alternative names section of a template: a Critical flag and an array of elements, each
 * giving a name, source, value and type id as XML attributes.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Aladdin.EMS.Common
{
	/// <summary>
	/// Under XmlSerializer the type is named SubjectAlternativeNames instead of the class name; the
	/// data contract name is unaffected.
	/// </summary>
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	[XmlType(TypeName = "SubjectAlternativeNames")]
	public class SubjectAltNamesTemplate
	{
		public SubjectAltNamesTemplate()
		{
			Elements = new SubjectAltNameElement[0];
		}

		[DataMember]
		[XmlAttribute]
		public Boolean Critical { get; set; }

		[DataMember]
		public SubjectAltNameElement[] Elements { get; set; }
	}

	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class SubjectAltNameElement
	{
		[DataMember]
		[XmlAttribute]
		public String Name { get; set; }

		[DataMember]
		[XmlAttribute]
		public String Source { get; set; }
		[DataMember]
		[XmlAttribute]
		public String Value { get; set; }
		[DataMember]
		[XmlAttribute]
		public String TypeId { get; set; }
	}
}
