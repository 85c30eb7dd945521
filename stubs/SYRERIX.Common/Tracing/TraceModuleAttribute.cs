// Stand-in for SYRERIX.Common.Tracing.TraceModuleAttribute and the TraceModule constants
// (SYRERIX framework, not in the tree): names the module a type's trace belongs to.
using System;

namespace SYRERIX.Common.Tracing
{
    public static class TraceModule
    {
        public const string COMMON_UI = "COMMON_UI";
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class TraceModuleAttribute : Attribute
    {
        public TraceModuleAttribute(string module)
        {
            Module = module;
        }

        public string Module { get; private set; }
    }
}
