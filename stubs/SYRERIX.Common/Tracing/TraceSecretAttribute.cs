// Stand-in for SYRERIX.Common.Tracing.TraceSecretAttribute (SYRERIX framework, not in the tree):
// marks a value that a trace must mask; a plain marker attribute here.
using System;

namespace SYRERIX.Common.Tracing
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class TraceSecretAttribute : Attribute
    {
    }
}
