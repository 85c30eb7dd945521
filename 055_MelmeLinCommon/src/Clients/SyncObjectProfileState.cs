// Written for this build: the profile state that 068 (Aladdin.EMS.Common Profile, CaProfile,
// ExternalCaProfile) names and no file holds; the members it sets.
namespace MelmeLin.Common.Clients
{
    /// <summary>
    /// State of a synchronised object's profile.
    /// </summary>
    public enum SyncObjectProfileState
    {
        Unknown,
        Valid
    }
}
