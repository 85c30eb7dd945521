/*
 * Enumerates group scope, global or local, and filter mode, inclusive or exclusive.
 */
namespace MelmeLin.Admin.Interfaces.Filters
{
    public enum GroupType
    {
        Global,
        Local
    }

    public enum EFilterType
    {
        Inclusive,
        Exclusive
    }
}
