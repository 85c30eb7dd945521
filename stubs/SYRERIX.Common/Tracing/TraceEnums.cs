// Stand-in for the SYRERIX.Common.Tracing enums (SYRERIX framework, not in the tree):
// the values that the trace attributes take.
namespace SYRERIX.Common.Tracing
{
    public enum TraceLevel
    {
        All,
        OnlyErrors
    }

    public enum TraceSeverity
    {
        Info,
        Debug
    }

    public enum LoggingCategory
    {
        General,
        Service
    }

    public enum Member
    {
        None,
        All
    }
}
