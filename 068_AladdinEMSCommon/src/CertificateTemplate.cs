/*
 * Data contract naming a certificate template by name and OID with its enhanced key usages.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common.Crypto;

namespace Aladdin.EMS.Common
{
	[DataContract]
	public class CertificateTemplate
	{
		[DataMember]
		public String Name { get; set; }

		[DataMember]
		public String OID { get; set; }

		[DataMember]
		public EnchancedKeyUsageItem[] EnchancedKeyUsages { get; set; }

		/// <summary>
		/// Excluded from the data contract, so after deserialization it stays null until set
		/// locally.
		/// </summary>
		[IgnoreDataMember]
		public TemplateInfo TemplateInfo { get; set; }

		public override String ToString()
		{
			return Name;
		}

	}
}
