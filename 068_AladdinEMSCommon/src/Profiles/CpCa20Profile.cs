/*
 * Extends the CpCaProfile settings with folder, key-definition and authority identifiers plus
 * folder-search options, read from the entity after both base constructors have run.
 * DisplayTypeName supplies its own localized label, and the inherited ToString uses it. Default
 * builds a new preset object on every access.
 */
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Entity;
using Aladdin.EMS.Common.Localization;

namespace Aladdin.EMS.Common.Profiles
{
	public class CpCa20Profile : CpCaProfile
	{
		public CpCa20Profile()
		{
		}

		/// <summary>
		/// Runs after CaProfile and then CpCaProfile have loaded their keys, so all inherited
		/// settings are already in place when these six values are read.
		/// </summary>
		public CpCa20Profile(IProfileEntity entityProfile):base(entityProfile)
		{
			FolderId = entityProfile.GetProfileValue<string>("FolderId");
			KeyDefId = entityProfile.GetProfileValue<string>("KeyDefId");
			AuthorityId = entityProfile.GetProfileValue<string>("AuthorityId");
			DisabledFolderId = entityProfile.GetProfileValue<string>("DisabledFolderId");

			SearchFolderId = entityProfile.GetProfileValue<string>("SearchFolderId");
			SearchNestedFolders = entityProfile.GetProfileValue<bool>("SearchNestedFolders");
		}

		public override string DisplayTypeName
		{
			get { return Messages.CpCa20Profile_DisplayTypeName; }
		}

		public string FolderId { get; set; }

		public string KeyDefId { get; set; }

		public string AuthorityId { get; set; }

		public string DisabledFolderId { get; set; }

		public string SearchFolderId { get; set; }
		public bool SearchNestedFolders { get; set; }

		/// <summary>
		/// Every read returns a newly built object, so a caller can change it without affecting
		/// other callers. It differs from CpCaProfile.Default in AdapterId and in also setting the
		/// two search fields.
		/// </summary>
		public static CpCa20Profile Default
		{
			get
			{
				// UserTemplate and NortaViovider are null here, unlike a profile read from
				// storage.
				return new CpCa20Profile
				{
					ConnectorId = "9C66741E-E5B1-40E3-B047-9A2D598CA913",
					AdapterId = "E57F9BA5-574D-4E0E-989C-15FBE80CA058",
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
					SetDsPinRequired = false,
					SearchFolderId = string.Empty,
					SearchNestedFolders = false,
				};
			}
		}
	}
}
