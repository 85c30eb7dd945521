// Stand-in for SYRERIX.Common.Tracing.CodeInstrumentationAttribute (SYRERIX framework, not in the tree):
// a multicast trace aspect in the original; a plain attribute here. The multicast flags are kept
// as object so that the weaver's enum values can be given without a dependency on the weaver.
using System;

namespace SYRERIX.Common.Tracing
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class CodeInstrumentationAttribute : Attribute
    {
        public string AttributeTargetTypes { get; set; }

        public object AttributeTargetTypeAttributes { get; set; }

        public object AttributeTargetMemberAttributes { get; set; }
    }
}
