/*
 * Loads a user's profiles for one profile metadata through IProfileService, or builds a single
 * in-memory OTP enrollment profile instead. Each constructor records the service, the user and the
 * metadata id, then calls LoadProfile or CreateOtpProfile once. Results are read back through
 * Profile and Profiles. The multipleProfiles flag decides whether more than one profile is an
 * error and whether Profile is filled. CheckProfileExist runs the same lookup as a static check
 * and keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Admin.Interfaces.DataObject;
using SYRERIX.Common;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class ProfileValueHelper
    {
        private readonly MelmeLin.Admin.Interfaces.Entities.IProfileService m_Proxy;
        private readonly MelmeLin.Admin.Interfaces.DataObject.User m_User;
        /// <summary>
        /// Stays null in the first constructor, so in that case the service is queried without a
        /// metadata id.
        /// </summary>
        private int? m_ProfileMetadataId;
        /// <summary>
        /// Only the code-based constructor sets this, and CreateOtpProfile depends on it.
        /// </summary>
        private ProfileMetadata m_ProfileMetadata;
        private Profile m_Profile;
        /// <summary>
        /// Null until a load produces a result. LoadProfile and CreateOtpProfile only act while it
        /// is null.
        /// </summary>
        private Profile[] m_Profiles = null;
        /// <summary>
        /// When false, more than one profile throws and Profile holds the single match. When true,
        /// only Profiles is filled.
        /// </summary>
        private bool m_MultipleProfiles;

        public ProfileValueHelper(MelmeLin.Admin.Interfaces.Entities.IProfileService service, MelmeLin.Admin.Interfaces.DataObject.User user, bool multipleProfiles)
        {
            Helpers.CheckNull(service, "service");
            Helpers.CheckNull(user, "user");

            m_Proxy = service;
            m_User = user;
            m_MultipleProfiles = multipleProfiles;
            m_ProfileMetadataId = null;
            LoadProfile();
        }

        public ProfileValueHelper(MelmeLin.Admin.Interfaces.Entities.IProfileService service, MelmeLin.Admin.Interfaces.DataObject.User user, string profileMetadataCode, bool multipleProfiles, bool isOtpToken = false)
        {
            Helpers.CheckNull(service, "service");
            Helpers.CheckNull(user, "user");

            m_Proxy = service;
            m_User = user;
            m_MultipleProfiles = multipleProfiles;

            // The code is resolved first so that both the id and the full metadata are available.
            // An unknown code throws ArgumentException.
            ProfileMetadata pm = m_Proxy.GetProfileMetadataByCode(profileMetadataCode);
            if (pm == null)
            {
                throw new ArgumentException("profileMetadata");
            }
            m_ProfileMetadataId = pm.Id;
            m_ProfileMetadata = pm;

            // The OTP path asks the service for nothing more and builds the profile locally.
            if (isOtpToken == false)
            {
                LoadProfile();
            }
            else
            {
                CreateOtpProfile();
            }
        }

        /// <summary>
        /// Single-profile, non-OTP form of the code-based constructor.
        /// </summary>
        public ProfileValueHelper(MelmeLin.Admin.Interfaces.Entities.IProfileService service, MelmeLin.Admin.Interfaces.DataObject.User user, string profileMetadataCode) :
            this(service, user, profileMetadataCode, false)
        {
        }

        /// <summary>
        /// m_MultipleProfiles keeps its default of false here, so more than one profile throws.
        /// </summary>
        public ProfileValueHelper(MelmeLin.Admin.Interfaces.Entities.IProfileService service, MelmeLin.Admin.Interfaces.DataObject.User user, int profileMetadataId)
        {
            Helpers.CheckNull(service, "service");
            Helpers.CheckNull(user, "user");

            m_Proxy = service;
            m_User = user;
            m_ProfileMetadataId = profileMetadataId;
            LoadProfile();
        }

        public ProfileValueHelper(MelmeLin.Admin.Interfaces.Entities.IProfileService service, MelmeLin.Admin.Interfaces.DataObject.User user, int profileMetadataId, bool multipleProfiles)
        {
            Helpers.CheckNull(service, "service");
            Helpers.CheckNull(user, "user");

            m_Proxy = service;
            m_User = user;
            m_ProfileMetadataId = profileMetadataId;
            m_MultipleProfiles = multipleProfiles;
            LoadProfile();
        }

        /// <summary>
        /// Reports problems by throwing, not by returning a value. A null or empty result throws
        /// NoProfileConfigurationException. More than one profile with multipleProfiles false
        /// throws MultipleProfileConfigurationException. An unknown metadata code throws a plain
        /// Exception.
        /// </summary>
        public static void CheckProfileExist(MelmeLin.Admin.Interfaces.Entities.IProfileService service, MelmeLin.Admin.Interfaces.DataObject.User user, string profileMetadataCode, bool multipleProfiles = false)
        {
            Helpers.CheckNull(service, "service");
            Helpers.CheckNull(user, "user");
            Helpers.CheckNull(profileMetadataCode, "profileMetadataCode");
            try
            {
                ProfileMetadata profileMetadata = service.GetProfileMetadataByCode(profileMetadataCode);
                if (profileMetadata == null)
                    throw new Exception("Profile metadata is null");

                Profile[] profiles = service.GetUserProfiles(user.AccountSystemId, user.Id, profileMetadata.Id);
                if (profiles == null || profiles.Length == 0)
                {
                    throw new NoProfileConfigurationException();
                }
                else if (profiles.Length > 1 && multipleProfiles == false)
                {
                    throw new MultipleProfileConfigurationException();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Null when multiple profiles are allowed, when no profile was found, and on the OTP path.
        /// </summary>
        public MelmeLin.Admin.Interfaces.Entities.Profile Profile
        {
            get
            {
                return m_Profile;
            }
        }

        public MelmeLin.Admin.Interfaces.Entities.Profile[] Profiles
        {
            get
            {
                return m_Profiles;
            }
        }

        private void LoadProfile()
        {
            // In single mode, SingleOrDefault turns an empty array into a null Profile while
            // Profiles becomes that empty array. A null result from the service leaves both null.
            // Example: two profiles with multipleProfiles false throw; with true, Profiles has
            // length two and Profile stays null.
            if (m_Profiles == null)
            {
                try
                {
                    MelmeLin.Admin.Interfaces.Entities.Profile[] ps = m_Proxy.GetUserProfiles(m_User.AccountSystemId, m_User.Id, m_ProfileMetadataId);
                    if (ps == null)
                    {
                        m_Profile = null;
                        m_Profiles = null;
                        return;
                    }

                    if (ps.Length > 1 && m_MultipleProfiles == false)
                    {
                        throw new MultipleProfileConfigurationException();
                    }

                    if (m_MultipleProfiles == false)
                    {
                        m_Profile = ps.SingleOrDefault();
                    }
                    m_Profiles = ps;
                }
                catch (MultipleProfileConfigurationException)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds one built-in profile with a fresh GUID code, tied to the resolved metadata and
        /// its application, and stores it as the only element of Profiles.
        /// </summary>
        private void CreateOtpProfile()
        {
            if (m_Profiles == null)
            {
                MelmeLin.Admin.Interfaces.Entities.Profile profile = new Profile();
                profile.Code = System.Guid.NewGuid().ToString();
                profile.ProfileMetadataId = m_ProfileMetadataId.Value;
                profile.IsBuiltin = true;
                profile.ApplicationId = m_ProfileMetadata.ApplicationId;
                profile.Name = "OTP Token Enroll Profile";
                profile.Description = "OTP Token Enroll Profile";

                var defaultRelMetadataValues = new[] 
                {
                    new ProfileValue() { Code = "TokenInitTypeAdmin", Value = (int)TokenInitializationType.TokenInitAdminInputOTP },
                    new ProfileValue() { Code = "UserTokenMaxCount", Value = int.MaxValue }
                };
                var pvs = new System.Collections.Generic.List<ProfileValue>();

                // Creates one value per metadata entry, typed from the entry's MetadataType. Codes
                // listed in defaultRelMetadataValues take those fixed values, and all others take
                // GetDefaultRelValue for their type. Example: an entry coded UserTokenMaxCount
                // gets int.MaxValue.
                foreach (var metadata in m_ProfileMetadata.ValuesMetadataObj)
                {
                    ProfileValue pv = new ProfileValue
                    {
                        Code = metadata.Code,
                        ValueType = (EProfileValueMetadataType)metadata.MetadataType
                    };

                    ProfileValue defaultPv = defaultRelMetadataValues == null ? null : defaultRelMetadataValues.SingleOrDefault(dpv => dpv.Code == metadata.Code);
                    if (defaultPv == null)
                    {
                        pv.Value = ProfileValue.GetDefaultRelValue((EProfileValueMetadataType)metadata.MetadataType);
                    }
                    else
                    {
                        pv.Value = defaultPv.Value;
                    }

                    pvs.Add(pv);
                }

                profile.ValuesObj = pvs.ToArray();
                // Profile stays null on this path, so callers read the result from Profiles.
                m_Profiles = new Profile[] { profile };
            }            
        }
    }
}
