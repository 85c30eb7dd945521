// Written for this build: the description of one profile value, as ProfileMetadata and
// ProfileValueHelper read it (kept in ProfileMetadata as XML through ProfileHelper).
namespace MelmeLin.Admin.Interfaces.Entities
{
    public class ProfileValueMetadata
    {
        public string Code { get; set; }

        public EProfileValueMetadataType MetadataType { get; set; }
    }
}
