// Stand-in for SYRERIX.Common.Tracing.TraceOperationResultAttribute (SYRERIX framework, not in the tree):
// asks the trace to log a method's result; a plain marker attribute here.
using System;

namespace SYRERIX.Common.Tracing
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class TraceOperationResultAttribute : Attribute
    {
    }
}
