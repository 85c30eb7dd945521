using System;

namespace Aladdin.Logging
{
    /// <summary>
    /// How much a debug aspect writes about a call; DumpAll asks for the full dump.
    /// </summary>
    public enum Severity
    {
        Normal,
        DumpAll
    }

    /// <summary>
    /// What the traced property accessor does to its backing field; NoFieldChange marks one that
    /// only reads or assigns it.
    /// </summary>
    public enum PropertyBehavior
    {
        Default,
        NoFieldChange
    }

    /// <summary>
    /// Short name of DebugAspect: [Debug], [Debug(Name = "...")].
    /// </summary>
    [Serializable]
    public class DebugAttribute : DebugAspect
    {
        /// <summary>
        /// Name under which the target is traced instead of its own.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// The nested debug forms for methods, property accessors and inspected arguments:
    /// [Debug.Method], [Debug.Property(...)], [Debug.Inspect(...)].
    /// </summary>
    public static class Debug
    {
        [Serializable]
        public class Method : DebugAspect
        {
        }

        [Serializable]
        public class Property : DebugAspect
        {
            public PropertyBehavior Behavior { get; set; }
        }

        [Serializable]
        public class Inspect : DebugAspect
        {
            public Inspect(params string[] names) { Names = names; }

            /// <summary>
            /// Names of the arguments whose values the trace shows.
            /// </summary>
            public string[] Names { get; private set; }
        }
    }

    /// <summary>
    /// Short name of PublicAspect: [Public].
    /// </summary>
    [Serializable]
    public class PublicAttribute : PublicAspect
    {
    }

    /// <summary>
    /// Traces the target like PublicAspect: [Log]; [Log(AttributeExclude = true)] takes a target
    /// out of an enclosing trace.
    /// </summary>
    [Serializable]
    public class LogAttribute : PublicAspect
    {
    }

    /// <summary>
    /// Takes the target out of an enclosing trace: [NoLog].
    /// </summary>
    [Serializable]
    public class NoLogAttribute : LogAttribute
    {
        public NoLogAttribute() { AttributeExclude = true; }
    }
}

namespace Aladdin.Logging.Aspect
{
    /// <summary>
    /// Logging aspect of the token applet and provider base classes; traces like PublicAspect.
    /// </summary>
    [Serializable]
    public class BaseLoggingAspect : PublicAspect
    {
    }
}
