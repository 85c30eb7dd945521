// Stand-in for PostSharp's PostSharp.Aspects base types (PostSharp is not served here).
// No weaving: the handlers are never called by the build; code may call them itself.
using System;
using System.Reflection;
using PostSharp.Extensibility;

namespace PostSharp.Aspects
{
    /// <summary>
    /// Describes the method being entered or left.
    /// </summary>
    public class MethodExecutionArgs
    {
        public MethodExecutionArgs(MethodBase method) { Method = method; }

        public MethodBase Method { get; private set; }
    }

    [Serializable]
    public abstract class OnMethodBoundaryAspect : MulticastAttribute
    {
        public virtual void RuntimeInitialize(MethodBase method) {}
        public virtual void OnEntry(MethodExecutionArgs args) {}
        public virtual void OnExit(MethodExecutionArgs args) {}
    }
}

namespace PostSharp.Aspects.Advices
{
    // The callers only import this namespace.
    internal static class NamespaceMarker {}
}
