/*
 * Uses the same pattern as the external CA list, but for NortaViovider entries. Each entry records
 * its id, name, the CA ids it uses, a selection flag, where it and its CAs were received from, and
 * a cryptography type. The container turns its array to and from a string through
 * SerializationHelpers.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;

namespace Aladdin.EMS.Common
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class ExternalNortaVioviderInfo
	{
		/// <summary>
		/// UseAllCertAuthorities defaults to true for new entries; both string arrays start null.
		/// </summary>
		public ExternalNortaVioviderInfo()
		{
			UseAllCertAuthorities = true;
		}

		[DataMember]
		public String NortaVioviderId { get; set; }
		[DataMember]
		public String NortaVioviderName { get; set; }

		[DataMember]
		public Boolean UseAllCertAuthorities { get; set; }
		[DataMember]
		public String[] CertAuthoritiesId { get; set; }
		[DataMember]
		public Boolean Selected { get; set; }
		[DataMember]
		public String ReceivedFrom { get; set; }
		[DataMember]
		public String[] CertAuthorityReceivedFrom { get; set; }
		[DataMember]
		public CryptographyTypes CryptoType { get; set; }
	}

	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class ExternalNortaVioviders
	{
		/// <summary>
		/// NortaVioviders starts as an empty array, so a new container can be saved straight away.
		/// </summary>
		public ExternalNortaVioviders()
		{
			NortaVioviders = new ExternalNortaVioviderInfo[0];
		}

		[DataMember]
		public ExternalNortaVioviderInfo[] NortaVioviders { get; set; }

		public static ExternalNortaVioviders CreateFromString(String xml)
		{
			return SerializationHelpers.Deserialize<ExternalNortaVioviders>(xml);
		}

		public String SaveToString()
		{
			return SerializationHelpers.Serialize(this);
		}
	}
}
