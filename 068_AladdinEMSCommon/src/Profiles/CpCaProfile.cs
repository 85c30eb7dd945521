/*
 * Adds to the CaProfile settings the values needed for this CA type: its configuration string, a
 * user certificate template with its enhanced key usages, a SOAP timeout, revoke-request flags and
 * the issue type. The entity constructor runs after CaProfile has loaded the common keys. ToString
 * and DisplayTypeName give a label built from the id and a localized type name. Default returns a
 * new preset instance on each read.
 */
using System.Linq;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Entity;
using Aladdin.EMS.Common.Localization;

namespace Aladdin.EMS.Common.Profiles
{
	public class CpCaProfile : CaProfile
	{
		public CpCaProfile()
		{
		}

		/// <summary>
		/// CAName is not read here, so a profile loaded from storage keeps it null, while CAConfig
		/// comes from the stored "CAConfig" key.
		/// </summary>
		public CpCaProfile(IProfileEntity entityProfile):base(entityProfile)
		{
			CAConfig = entityProfile.GetProfileValue<string>("CAConfig");

			string userTemplate = entityProfile.GetProfileValue<string>("UserTemplate");
			string userTemplateOID = entityProfile.GetProfileValue<string>("UserTemplateOID");
			// UserTemplate is always created, even when both stored name and OID are empty, so a
			// loaded profile never has a null template, unlike Default.
			UserTemplate = new CertificateTemplate();
			UserTemplate.Name = userTemplate;
			UserTemplate.OID = userTemplateOID;

			// The stored OIDs are split on commas with no trimming, so "1.2.3,1.2.4" becomes two
			// items with those OIDs; an empty value gives an empty array rather than null.
			string enhKeyUsages = entityProfile.GetProfileValue<string>("UserTemplateEKU_OIDs");
			if (!string.IsNullOrEmpty(enhKeyUsages))
				UserTemplate.EnchancedKeyUsages = enhKeyUsages.Split(',').Select(
					(oid) => new EnchancedKeyUsageItem { OID = oid }).ToArray();
			else
				UserTemplate.EnchancedKeyUsages = new EnchancedKeyUsageItem[] { };
			SoapTimeout = entityProfile.GetProfileValue<int>("SoapTimeout");
			CreateRevokeRequest = entityProfile.GetProfileValue<bool>("CreateRevokeRequest");
			AcceptRevokeRequest = entityProfile.GetProfileValue<bool>("AcceptRevokeRequest");
			DeleteRAUser = entityProfile.GetProfileValue<bool>("DeleteRAUser");
			IssueType = (IssueTypes) entityProfile.GetProfileValue<int>("IssueType");
			
		}

		/// <summary>
		/// DisplayTypeName is virtual, so for a CpCa20Profile with Id 7 this yields "7 (" followed
		/// by that subclass's label and ")".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} ({1})", Id, DisplayTypeName);
		}

		public override string DisplayTypeName
		{
			get { return Messages.CpCaProfile_DisplayTypeName; }
		}

		public int SoapTimeout { get; set; }
		/// <summary>
		/// Neither constructor sets this, so it stays false unless assigned elsewhere.
		/// </summary>
		public bool SemiAutomatic { get; set; }

		public CertificateTemplate UserTemplate { get; set; }

		public bool CreateRevokeRequest { get; set; }
		public bool AcceptRevokeRequest { get; set; }
		public bool DeleteRAUser { get; set; }
		/// <summary>
		/// Returns a new object each time; UserTemplate and NortaViovider are null in this preset.
		/// </summary>
		public static CpCaProfile Default
		{
			get
			{
				return new CpCaProfile
				{
					ConnectorId = "9C66741E-E5B1-40E3-B047-9A2D598CA913",
					AdapterId = "DD4724EB-C690-4063-9516-9CDEAC3CF812",
					ContainerName = "",
					DeleteOldKeyPair = true,
					Name = "DefaultCpCaProfile",
					KeySize = 512,
					KeySpec = KeySpecs.KeyExchange,
					PublishCRL = false,
					RenewCertificate = false,
					RenewType = RenewTypes.WithSameKey,
					RenewalPeriod = 30,
					ContainerNameType = ContainerNameTypes.RandomName,
					CAName = "Default",
					UserTemplate = null,
					BackupKeys = false,
					NortaViovider = null,
					IssueCertTimeout = 30,
					CreateRevokeRequest = true,
					AcceptRevokeRequest = true,
					DeleteRAUser = false,
					SmartCardLogon = false,
					IssueType = IssueTypes.IssueCertificate,
					SignType = SignType.Unsigned,
					ReservedStoringTerm = new DateSpan(months: 1, years: 1),
					RevokeOldCertificate = false,
					RevokeInactiveCertificate = true,
					DeleteInactiveKeyPair = true,
					AlgType = AlgTypes.GOST_94,
					SetDsPinRequired = false
				};
			}
		}
	}
}
