/*
 * Adds to the CaProfile settings the CA name and configuration string and separate user and admin
 * certificate templates, read from the entity after the common keys. IssueType is always
 * IssueCertificate for a loaded profile. ToString combines the id with the fixed label "MSCA", and
 * Default returns a new preset with a provider whose key size range fixes keys at 1024 bits.
 */
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Entity;
using Aladdin.EMS.Common.Localization;

namespace Aladdin.EMS.Common.Profiles
{
	public class MsCaProfile : CaProfile
	{
		
		public MsCaProfile()
		{

		}

		public MsCaProfile(IProfileEntity entityProfile):base(entityProfile)
		{
			CAName = entityProfile.GetProfileValue<string>("CAName");
			CAConfig = entityProfile.GetProfileValue<string>("CAConfig");
			string templateName = entityProfile.GetProfileValue<string>("UserTemplateName");
			string templateOID = entityProfile.GetProfileValue<string>("UserTemplateOID");
			// Both templates are always created, even when the stored name and OID are empty, so
			// neither is null on a loaded profile.
			UserTemplate = new CertificateTemplate { Name = templateName, OID = templateOID };
			string adminTemplateName = entityProfile.GetProfileValue<string>("AdminTemplateName");
			string adminTemplateOID = entityProfile.GetProfileValue<string>("AdminTemplateOID");
			AdminTemplate = new CertificateTemplate { Name = adminTemplateName, OID = adminTemplateOID };

			// Set unconditionally; any stored "IssueType" value is not read for this profile type.
			IssueType = IssueTypes.IssueCertificate;
			
		}

		public override string ToString()
		{
			return string.Format("{0} ({1})", Id, DisplayTypeName);
		}

		public override string DisplayTypeName
		{
			get { return "MSCA"; }
		}

		public CertificateTemplate UserTemplate { get; set; }
		public CertificateTemplate AdminTemplate { get; set; }

		/// <summary>
		/// Each read builds a new object. KeySize 1024 lies inside the provider's MinKeySize to
		/// MaxKeySize range of 1024 to 1024.
		/// </summary>
		public static MsCaProfile Default
		{
			get
			{
				return new MsCaProfile
				{
					ConnectorId = "9C66741E-E5B1-40E3-B047-9A2D598CA913",
					AdapterId = "2922BBF7-1B21-4B83-ACB3-31D6E16E3213",
					ContainerName = "",
					DeleteOldKeyPair = true,
					Name = "DefaultMsCaProfile",
					KeySize = 1024,
					KeySpec = KeySpecs.KeyExchange,
					PublishCRL = false,
					RenewCertificate = false,
					RenewType = RenewTypes.WithNewKey,
					RenewalPeriod = 30,
					RevokeOldCertificate = false,
					RevokeInactiveCertificate = true,
					DeleteInactiveKeyPair = true,
					ContainerNameType = ContainerNameTypes.RandomName,
					CAName = "Default",
					UserTemplate = new CertificateTemplate{Name = "User"},
					AdminTemplate = new CertificateTemplate { Name = "User" },
					BackupKeys = false,

					NortaViovider =
						new NortaViovider
						{
							Id = "Aladdin.CAPI.ANSI.PRILEREN.CSP.Provider",
							Name = "eToken Base Cryptographic Provider",
							KeySizeStep = 16,
							MinKeySize = 1024,
							MaxKeySize = 1024
						},
					IssueCertTimeout = 20,
					SmartCardLogon = false,
					IssueType = IssueTypes.IssueCertificate,
					SignType = SignType.Unsigned,
					ReservedStoringTerm = new DateSpan(months: 1, years: 1),
					AlgType = AlgTypes.GOST_94,
					SetDsPinRequired = false
				};
			}
		}
	}
}
