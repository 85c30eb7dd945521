/*
 * Describes a profile for external objects: the connector, whether object enrollment profiles are
 * ignored, and which providers and certificate authorities apply. Provider and authority lists are
 * stored as strings and rebuilt through their types' CreateFromString, with empty containers used
 * when nothing is stored. CreateDefault supplies a ready preset with a single selected provider.
 */
using MelmeLin.Common.Entity;
using MelmeLin.Common.Clients;
using MelmeLin.Admin.Interfaces.ServerActions;
using MelmeLin.Admin.Interfaces.Entities;

namespace Aladdin.EMS.Common.Profiles
{
	public class ExternalCaProfile : ExternalProfile
	{
		public ExternalCaProfile()
		{
		}

		/// <summary>
		/// Fills the base Profile fields directly, since ExternalProfile has no constructor that
		/// takes the entity.
		/// </summary>
		public ExternalCaProfile(IProfileEntity entityProfile)
		{
			Id = entityProfile.Id;
			Name = entityProfile.Name;
			ProfileVersion = entityProfile.ObjectVersion;
			GlobalId = entityProfile.ProfileId;

			ConnectorId = entityProfile.GetProfileValue<string>("ConnectorId");
			// Read from the stored key "IgnoreCaProfiles".
			IgnoreObjectEnrollProfiles = entityProfile.GetProfileValue<bool>("IgnoreCaProfiles");

			string nortaViovidersString =  entityProfile.GetProfileValue<string>("NortaVioviders");
			// A null, empty or whitespace-only value gives an empty container instead of null;
			// certificate authorities below are handled the same way.
			NortaViovidersInfo = !string.IsNullOrWhiteSpace(nortaViovidersString)
				? ExternalNortaVioviders.CreateFromString(nortaViovidersString)
				: new ExternalNortaVioviders();

			string certAuthoritiesString = entityProfile.GetProfileValue<string>("CertificateAuthorities");
			CertificateAuthorityInfo = !string.IsNullOrWhiteSpace(certAuthoritiesString)
				? ExternalCertAuthorities.CreateFromString(certAuthoritiesString)
				: new ExternalCertAuthorities();

			AppletId = entityProfile.GetProfileValue<string>("AppletType");
		}

		public ExternalNortaVioviders NortaViovidersInfo { get; set; }
		public ExternalCertAuthorities CertificateAuthorityInfo { get; set; }

		/// <summary>
		/// Builds a new instance on each call with State already Valid. Its one provider entry is
		/// selected, lists no authority ids and uses all certificate authorities instead.
		/// </summary>
		public static ExternalCaProfile CreateDefault()
		{
			var profile = new ExternalCaProfile()
			{
				ConnectorId = "9C66741E-E5B1-40E3-B047-9A2D598CA913",
				Name = "DefaultExternalObjectProfile",
				State = SyncObjectProfileState.Valid,
				IgnoreObjectEnrollProfiles = true,
				AppletId = "PRO",
				CertificateAuthorityInfo = new ExternalCertAuthorities(),
				NortaViovidersInfo = new ExternalNortaVioviders
				{
					NortaVioviders = new[]
					{
						new ExternalNortaVioviderInfo
						{
							NortaVioviderName = "eToken Base Cryptographic Provider",
							NortaVioviderId = "Aladdin.CAPI.ANSI.PRILEREN.CSP.Provider",
							CertAuthoritiesId = new string[0],
							Selected = true,
							UseAllCertAuthorities = true,
						},
					}
				},
			};

			return profile;
		}

		public override string ToString()
		{
			return string.Format("{0} ({1})", Id, DisplayTypeName);
		}

		/// <summary>
		/// A fixed literal, not a localized resource like the CP CA profiles use.
		/// </summary>
		public override string DisplayTypeName
		{
			get { return "External object"; }
		}
	}
}
