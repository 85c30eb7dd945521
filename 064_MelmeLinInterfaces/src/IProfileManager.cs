/*
 * Declares the session-bound WCF contract for profile metadata and profiles. Metadata and profiles
 * each have create, read, update, delete, and text import and export operations. Profiles also get
 * a paged search, lookup by internal id, global id or version, and two update variants. A second
 * group links profiles to containers: attach and detach, a per-container propagate flag, and
 * queries that split their results into explicit and implicit arrays returned through out
 * parameters. Three validation and comparison members have no OperationContract, so only
 * in-process code holding the implementation can call them.
 */
using System;

using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.SmartList;

using System.ServiceModel;
using Action = MelmeLin.Admin.Interfaces.Action;

namespace MelmeLin.Interfaces
{
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IProfileManager
    {
        /// <summary>
        /// The three metadata reads use MethodSecurityMode.None and name no action, while each
        /// metadata write below names its own action constant.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(MethodSecurityMode = Action.MethodSecurityMode.None)]
        ProfileMetadata[] GetProfilesMetadata();

        [OperationContract]
        [EamActionAttribute(MethodSecurityMode = Action.MethodSecurityMode.None)]
        ProfileMetadata GetProfileMetadataById(int id);

        [OperationContract]
        [EamActionAttribute(MethodSecurityMode = Action.MethodSecurityMode.None)]
        ProfileMetadata GetProfileMetadataByCode(string code);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileMetadataCreate)]
        void CreateProfileMetadata(ProfileMetadata profileMetadata);

        /// <summary>
        /// Metadata is imported from a string and the call also returns a string.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileMetadataImport)]
        string ImportProfileMetadata(string text);

        /// <summary>
        /// Export takes a whole ProfileMetadata object rather than an int, whatever its parameter
        /// name suggests, and returns the text form.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileMetadataExport)]
        string ExportProfileMetadata(ProfileMetadata profileMetedataId);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileMetadataDelete)]
        void DeleteProfileMetadata(int profileMetadataId);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileMetadataUpdate)]
        void UpdateProfileMetadata(ProfileMetadata profileMetadata);

        /// <summary>
        /// Among the profile reads, only this one sets SkipUserCheck. The C# compiler fills in the
        /// default of true at the call site, so it helps only callers compiled against this
        /// interface, not clients generated from service metadata.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileView, SkipUserCheck = true)]
        Profile[] GetProfiles(bool includeProfileValues = true);

        /// <summary>
        /// The Name repeats the method name. This fixes the WCF operation name, so renaming the C#
        /// method does not change the wire contract.
        /// </summary>
        [OperationContract(Name="GetProfilesAll")]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileView)]
        Profile[] GetProfilesAll(bool includeProfileValues = true, bool includeDeleted = false);

        /// <summary>
        /// Returns one page of up to size items starting at start, sorted by sortParameter.
        /// totalCount is an out parameter, which WCF carries back in the reply message.
        /// </summary>
        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileView)]
        Profile[] GetProfilesByFilter(ProfileSearchParam searchParam, SortParameter sortParameter, 
           int start, int size, out int totalCount);

        /// <summary>
        /// This single-argument overload keeps the default operation name GetProfileByInternalId,
        /// because the three-argument overload below is exposed under its own name.
        /// </summary>
        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileView)]
        Profile GetProfileByInternalId(int id);

        /// <summary>
        /// Overloads share one operation name in WCF unless each is given a Name, so this overload
        /// carries its own.
        /// </summary>
        [OperationContract(Name="GetProfileByInternalIdWithOptions")]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileView)]
        Profile GetProfileByInternalId(int id, bool includeDeleted, bool includeProfileValues);

        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileView)]
        Profile GetProfileByGlobalId(int profileId, bool includeProfileValues = true);

        /// <summary>
        /// Looks a profile up by its id together with a version number instead of by the id alone.
        /// </summary>
        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileView)]
        Profile GetProfileByVersion(int profileId, int profileVersion);

        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileCreate)]
        int CreateProfile(Profile profile);

        /// <summary>
        /// Can be called before DeleteProfile to choose the deleteContainerLinks flag that
        /// DeleteProfile takes.
        /// </summary>
        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileView)]
        bool ProfileHasContainerLinks(int id);

        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileDelete)]
        void DeleteProfile(int profileId, bool deleteContainerLinks);

        /// <summary>
        /// Takes the id of the profile being replaced plus the new Profile, and returns a Profile.
        /// </summary>
        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileUpdate)]
        Profile UpdateProfile(int currentId, Profile profile);

        /// <summary>
        /// Has the same action and the same argument and return shape as UpdateProfile above.
        /// </summary>
        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileUpdate)]
        Profile UpdateProfileUnHistorical(int currentId, Profile updated);

        /// <summary>
        /// Changing only the name and description has its own action, separate from ProfileUpdate.
        /// </summary>
        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileUpdateDescription)]
        void UpdateProfileDescription(int id, string profileName, string profileDescription);


        /// <summary>
        /// Has no OperationContract, so WCF leaves it out of the service contract and remote
        /// clients cannot call it.
        /// </summary>
        bool CompareProfiles(Profile profile1, Profile profile2);

        /// <summary>
        /// Import and export move profiles as strings, mirroring the metadata pair above.
        /// </summary>
        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileImport)]
        string ImportProfile(string text);

        [OperationContract]
        [EamActionAttribute( AdminAction = Constants.Actions.V2.ProfileExport)]
        string ExportProfile(Profile profile);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileView)]
        Profile[] GetUserProfiles(User user, int? profileMetadata);

        /// <summary>
        /// Fills explicitProfiles and implicitProfiles through out parameters. Unlike
        /// GetUserProfiles, it also takes includeProfileValues, and that argument has no default.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileView)]
        void GetExplicitImplicitUserProfiles(User user, int? profileMetadata,  out Profile[] explicitProfiles, out Profile[] implicitProfiles, bool includeProfileValues);

        /// <summary>
        /// The workstation variant takes no includeProfileValues flag.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileView)]
        void GetExplicitImplicitWorkstationProfiles(Workstation workstation, int? profileMetadata, out Profile[] explicitProfiles, out Profile[] implicitProfiles);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileView)]
        Profile[] GetWorkstationProfiles(Workstation workstation, int? profileMetadata);

        /// <summary>
        /// Attach and detach take the same account system id, container and profile triple, each
        /// under its own action.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileAttach)]
        void AttachProfile(int resSystId, Container container, Profile profile);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileDetach)]
        void DetachProfile(int resSystId, Container container, Profile profile); 

        /// <summary>
        /// This call changes state, so attach rights are required.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileAttach)]
        void SwitchPropagate(Container container, bool Propagate);

        /// <summary>
        /// Reads the propagate flag for a given account system id, while SwitchPropagate above
        /// takes only the container.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileView)]
        bool GetContainerPropagate(int accountSystemId, Container container);

        /// <summary>
        /// Both container lists come back through out parameters, split into explicit and implicit.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileView)]
        void GetProfileContainers(
            int profile,
            int AccountSystemId,
            out Container[] explicitContainers,
            out Container[] implicitContainers);

        /// <summary>
        /// All the link queries share the ProfileLinkList action.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileLinkList)]
        ProfileContainer[] GetExplicitLinks();

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileLinkList)]
        ProfileContainer GetProfileContainer(int profileContainerId);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileLinkList)]
        ProfileContainer[] GetExplicitContainerLinks(int accountSystemId, string objectId);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileLinkList)]
        ProfileContainer[] GetExplicitProfileLinks(int profileId);

        /// <summary>
        /// Updates one explicit link together with a Filter string, under the separate
        /// ProfileLinkAttributesEdit action.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileLinkAttributesEdit)]
        void UpdateExplicitProfileLink(ProfileContainer link, string Filter);

        /// <summary>
        /// Identifies the container by account system id and object id. Returns a profile array and
        /// also fills explicit and implicit arrays through out parameters.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.ProfileView)]
        Profile[] GetContainerProfiles(int resSystId, string objectId, int? profileMetadata, out Profile[] explicitProfiles, out Profile[] implicitProfiles, bool includeProfileValues);

        /// <summary>
        /// Like CompareProfiles, the two validators are not WCF operations. Their dump and isDump
        /// flags default to true at the call site.
        /// </summary>
        void ValidateProfile(Profile profile, bool isNew, bool dump = true);

        void ValidateProfileMetadata(Admin.Interfaces.Entities.ProfileMetadata profileMetadata, bool isDump = true);

        /// <summary>
        /// Uses the workstation secure-settings action rather than a profile action, sets
        /// SkipUserCheck, and returns an int.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.WorkstationSecureSettings, SkipUserCheck = true)]
        int SecureProfiles();
    }
}
