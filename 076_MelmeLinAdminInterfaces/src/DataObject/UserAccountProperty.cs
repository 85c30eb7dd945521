// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.
namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class UserAccountProperty
    {
        public int UserId { get; set; }
        public User User { get; set; }
        public int AccountSystemId { get; set; }
        public int MetadataId { get; set; }
        public UserAccountPropertyMetadata UserAccountPropertyMetadata { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }
    }
}
