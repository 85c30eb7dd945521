/*
 * Key usage section of a template, wrapping one KeyUsage value that starts at default(KeyUsage).
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using MelmeLin.Common.Crypto;

namespace Aladdin.EMS.Common
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class KeyUsageTemplate
	{
		public KeyUsageTemplate()
		{
		    Value = default(KeyUsage);
		}

		[DataMember]
		public KeyUsage Value { get; set; }
	}
}
