/*
 * Signature tool section of a template: a Critical flag and one Value string, both written as XML
 * attributes under XmlSerializer.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Aladdin.EMS.Common
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class SignatureToolTemplate
	{
        [DataMember]
        [XmlAttribute]
        public Boolean Critical{ get; set; }

        [DataMember]
		[XmlAttribute]
		public String Value { get; set; }
	}
}
