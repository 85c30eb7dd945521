// Written for this build: the generated data class that the callers in this assembly name and no file holds.
namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class UserAccountProperty
    {
    }
}
