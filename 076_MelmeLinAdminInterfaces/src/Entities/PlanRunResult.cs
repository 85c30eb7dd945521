// Written for this build: the outcome of a maintenance plan run, stored as an int in RunResult.
namespace MelmeLin.Admin.Interfaces.Entities
{
    public enum PlanRunResult
    {
        Success = 0,

        Warning = 1,

        Error = 2
    }
}
