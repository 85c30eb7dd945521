/*
 * A diagnostic step with a name, run to produce a DiagStepResult.
 */
namespace MelmeLin.DiagInfo.Diagnostics.Interfaces
{
    internal interface IDiagStep
    {
        string Name { get; }
        DiagStepResult Execute();
    }
}
