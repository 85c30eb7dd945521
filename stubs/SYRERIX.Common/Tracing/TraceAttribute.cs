// Stand-in for SYRERIX.Common.Tracing.TraceAttribute (SYRERIX framework, not in the tree).
// The original is a weaving aspect that logs entry and exit; here it is a plain marker attribute.
using System;

namespace SYRERIX.Common.Tracing
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class TraceAttribute : Attribute
    {
        public TraceAttribute()
        {
            Enabled = true;
            EntryExit = true;
        }

        public TraceAttribute(bool enabled)
            : this()
        {
            Enabled = enabled;
        }

        public TraceAttribute(TraceLevel level)
            : this()
        {
            Level = level;
        }

        public TraceAttribute(LoggingCategory category)
            : this()
        {
            Category = category;
        }

        public TraceAttribute(TraceSeverity severity)
            : this()
        {
            Severity = severity;
        }

        public bool Enabled { get; private set; }

        public TraceLevel Level { get; private set; }

        public LoggingCategory Category { get; private set; }

        public TraceSeverity Severity { get; private set; }

        /// <summary>Excludes the target from tracing.</summary>
        public bool Exclude { get; set; }

        public bool SuppressMethodArgumentValues { get; set; }

        public Member Include { get; set; }

        public bool EntryExit { get; set; }

        public bool ExitMessage { get; set; }
    }
}
