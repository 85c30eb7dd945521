/*
 * Builds the shared part of a certificate-authority profile from a stored IProfileEntity by
 * turning its named string, int and bool values into typed properties. CpCaProfile and MsCaProfile
 * chain to the entity constructor and read their own keys after it returns, so whatever they
 * assign overrides what is set here. Some keys are read with GetProfileValue. Others are read with
 * TryGetProfileValue, and for those the code supplies its own fallback when the key is absent. The
 * parameterless constructor leaves every property at its type default, and the derived classes'
 * Default presets start from it.
 */
using System;

using MelmeLin.Common;
using MelmeLin.Common.Clients;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Entity;
using Aladdin.EMS.Common;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;

namespace Aladdin.EMS.Common.Profiles
{
	public abstract class CaProfile : Profile
	{
		protected CaProfile()
		{
		}

		/// <summary>
		/// Reads the common settings in a fixed order and finishes by resetting State and filling
		/// WatchUserProperties; derived constructors run only after all of this has completed.
		/// </summary>
		protected CaProfile(IProfileEntity entityProfile)
		{
			Id = entityProfile.Id;
			Name = entityProfile.Name;
			ProfileVersion = entityProfile.ObjectVersion;
			GlobalId = entityProfile.ProfileId;
			ProfileMetadataId = entityProfile.ProfileMetadataId;

			ConnectorId = entityProfile.GetProfileValue<string>("ConnectorId");

			AdapterId = entityProfile.GetProfileValue<string>("AdapterId");

			NortaViovider = new NortaViovider()
			{
				Name = entityProfile.GetProfileValue<string>("NortaVioviderName"),
				Id = entityProfile.GetProfileValue<string>("NortaVioviderId"),
			};
			// Mirrors NortaViovider.Name so the name is also available as a plain string.
			NortaVioviderName = NortaViovider.Name;
			KeySize = entityProfile.GetProfileValue<int>("KeySize");
			// Stored ints are cast straight to the enums with no range check, so an unknown number
			// becomes an enum value that has no named member.
			KeySpec = (KeySpecs)entityProfile.GetProfileValue<int>("KeySpec");
			ContainerNameType = (ContainerNameTypes)entityProfile.GetProfileValue<int>("ContainerNameType");
			ContainerName = entityProfile.GetProfileValue<string>("ContainerName");
			// AppletId is read from the key "AppletType", not from a key matching the property
			// name.
			AppletId = entityProfile.GetProfileValue<string>("AppletType");

			DefaultKeyContainer = entityProfile.GetProfileValue<bool>("DefaultKeyContainer");
			BackupKeys = entityProfile.GetProfileValue<bool>("BackupKeys");
			PublishCRL = entityProfile.GetProfileValue<bool>("PublishCRL");
			RenewCertificate = entityProfile.GetProfileValue<bool>("RenewCertificate");
			RenewType = (RenewTypes)entityProfile.GetProfileValue<int>("RenewType");
			RenewalPeriod = entityProfile.GetProfileValue<int>("RenewalPeriod");
			SmartCardLogon = entityProfile.GetProfileValue<bool>("SmartCardLogon");

			// common certificate properties
			CertificateSearchParams = new CertificateSearchParams();
			CertificateSearchParams.IssuerName = entityProfile.GetProfileValue<string>("CertIssuerName");
			CertificateSearchParams.Thumbprint = entityProfile.GetProfileValue<string>("CertificateThumbprint");
			// When the stored list is null or empty, EnchancedKeyUsages is left unassigned on the
			// new search params.
			string enhKeyUsages = entityProfile.GetProfileValue<string>("CertEKU_OIDs");
			if (!String.IsNullOrEmpty(enhKeyUsages))
				CertificateSearchParams.EnchancedKeyUsages = EnchancedKeyUsageItem.CreateArrayFromString(enhKeyUsages);

			IssueCertTimeout = entityProfile.GetProfileValue<int>("IssueCertTimeout");
			DeleteOldKeyPair = entityProfile.GetProfileValue<bool>("DeleteOldKeyPair");

			// An empty or missing value leaves TemplateInfo unassigned.
			string templateinfoString = entityProfile.GetProfileValue<string>("TemplateInfo");
			if (!string.IsNullOrEmpty(templateinfoString))
				TemplateInfo = TemplateInfo.CreateFrom(templateinfoString);

			// SignType is assigned only when the key exists; otherwise it keeps the enum's default
			// value. AlgType further down works the same way.
			int signType = int.MinValue;
			if (entityProfile.TryGetProfileValue("SignType", out signType))
				SignType = (SignType)signType;

			// A missing or empty value falls back to 1 year 3 months. A stored "6;2" is parsed by
			// DateSpan.FromString as 6 months and 2 years, and a malformed value throws there,
			// which aborts the whole constructor.
			string reservedStoringTermString = string.Empty;
			ReservedStoringTerm = entityProfile.TryGetProfileValue<string>("ReservedStoringTerm", out reservedStoringTermString)
									   && !string.IsNullOrEmpty(reservedStoringTermString)
					? DateSpan.FromString(reservedStoringTermString)
					: new DateSpan(months: 3, years: 1);

			// This flag and the two delete/revoke flags after it default to true when their key is
			// absent, whereas the print flags below default to false.
			bool revokeOldCertificate = true;
			RevokeOldCertificate = entityProfile.TryGetProfileValue("RevokeOldCertificate", out revokeOldCertificate)
				? revokeOldCertificate
				: true;

			bool deleteInactiveKeyPair = true;
			DeleteInactiveKeyPair = entityProfile.TryGetProfileValue("DeleteInactiveKeyPair", out deleteInactiveKeyPair)
				? deleteInactiveKeyPair
				: true;

			bool revokeInactiveCertificate = true;
			RevokeInactiveCertificate = entityProfile.TryGetProfileValue("RevokeInactiveCertificate", out revokeInactiveCertificate)
				? revokeInactiveCertificate
				: true;

			// State is always Unknown after loading, whatever the entity holds.
			State = SyncObjectProfileState.Unknown;

			bool printCertRequest = false; 
			PrintCertRequest = entityProfile.TryGetProfileValue("PrintCertRequest", out printCertRequest) ? printCertRequest : false;

			bool printCertificate = false; 
			PrintCertificate = entityProfile.TryGetProfileValue("PrintCertificate", out printCertificate) ? printCertificate : false;

			// Both print template ids are int.MinValue when their keys are absent.
			int printCertRequestTemplateId = int.MinValue; 
			PrintCertRequestTemplateId = entityProfile.TryGetProfileValue("PrintCertRequestTemplateId", out printCertRequestTemplateId) 
				? printCertRequestTemplateId : int.MinValue;

			int printCertificateTemplateId = int.MinValue;
			PrintCertificateTemplateId = entityProfile.TryGetProfileValue("PrintCertificateTemplateId", out printCertificateTemplateId)
				? printCertificateTemplateId : int.MinValue;

			int algType = int.MinValue;
			if (entityProfile.TryGetProfileValue("AlgType", out algType))
				AlgType = (AlgTypes)algType;

			bool setDsPinRequired = false;
			// Read from the stored key "DSPIN".
			SetDsPinRequired = entityProfile.TryGetProfileValue("DSPIN", out setDsPinRequired) ? setDsPinRequired : false;

			// An empty or missing value yields a fresh UserAccountChangedProperties rather than
			// null; anything else is deserialized from the stored string.
			string watchUserPropertiesString = entityProfile.GetProfileValue<string>("WatchUserProperties");
			if (string.IsNullOrEmpty(watchUserPropertiesString))
				WatchUserProperties = new UserAccountChangedProperties();
			else
				WatchUserProperties = SerializationHelpers.Deserialize<UserAccountChangedProperties>(watchUserPropertiesString);

		}

		
		public string AdapterId { get; set; }

		/// <summary>
		/// This constructor reads neither CAName nor CAConfig; the derived constructors fill them
		/// from their own keys.
		/// </summary>
		public string CAName { get; set; }
		public string CAConfig { get; set; }
		public RenewTypes RenewType { get; set; }
		public KeySpecs KeySpec { get; set; }
		public int KeySize { get; set; }
		public bool PublishCRL { get; set; }
		public bool RenewCertificate { get; set; }
		public int RenewalPeriod { get; set; }

		public bool DeleteOldKeyPair { get; set; }
		public string ContainerName { get; set; }
		public ContainerNameTypes ContainerNameType { get; set; }
		public bool DefaultKeyContainer { get; set; }
		public bool BackupKeys { get; set; }
		public NortaViovider NortaViovider { get; set; }
		public string NortaVioviderName { get; set; }

		public CertificateSearchParams CertificateSearchParams { get; set; }
		public int IssueCertTimeout { get; set; }
		public bool SmartCardLogon { get; set; }
		public IssueTypes IssueType { get; set; }
		public TemplateInfo TemplateInfo { get; set; }

		/// <summary>
		/// Тип подписи сертификата
		/// </summary>
		public SignType SignType { get; set; }
		public DateSpan ReservedStoringTerm { get; set; }
		public bool RevokeOldCertificate { get; set; }
		public bool RevokeInactiveCertificate { get; set; }

		public bool DeleteInactiveKeyPair { get; set; }

		public bool PrintCertRequest { get; set; }
		public bool PrintCertificate { get; set; }
		public int PrintCertRequestTemplateId { get; set; }
		public int PrintCertificateTemplateId { get; set; }

		public AlgTypes AlgType { get; set; }

		public bool SetDsPinRequired { get; set; }

		public UserAccountChangedProperties WatchUserProperties { get; set; }
	}
}
