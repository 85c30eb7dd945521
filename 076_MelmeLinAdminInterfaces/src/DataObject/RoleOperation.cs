// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.

namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class RoleOperation
    {
        public Operation Operation { get; set; }
    }
}
