// Written for this build: the class that the callers in this assembly name and no file holds.
namespace MelmeLin.Admin.Interfaces.Entities
{
    public class ProfileValueMetadata
    {
    }
}
