// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.

namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class AuthorizedUser
    {
        public int Id { get; set; }
        public string AccountName { get; set; }
        public string FullName { get; set; }
        public int BaseAccountSystemId { get; set; }
        public string BaseParentObjectId { get; set; }
    }
}
