// Stand-in for PostSharp's PostSharp.Extensibility multicast attributes (PostSharp is not served here).
// Plain attributes: nothing reads them at build time, no aspect is woven.
using System;

namespace PostSharp.Extensibility
{
    [Flags]
    public enum MulticastTargets
    {
        Method = 64,
        InstanceConstructor = 128,
        StaticConstructor = 256
    }

    [Flags]
    public enum MulticastAttributes
    {
        Static = 1,
        Instance = 2
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class MulticastAttributeUsageAttribute : Attribute
    {
        public MulticastAttributeUsageAttribute(MulticastTargets validOn) { ValidOn = validOn; }

        public MulticastTargets ValidOn { get; private set; }
        public bool AllowMultiple { get; set; }
    }

    /// <summary>
    /// Base of attributes that apply to several targets at once; AttributeExclude marks a target
    /// that the enclosing multicast leaves out.
    /// </summary>
    public abstract class MulticastAttribute : Attribute
    {
        public bool AttributeExclude { get; set; }
        public string AttributeTargetTypes { get; set; }
        public MulticastAttributes AttributeTargetTypeAttributes { get; set; }
        public MulticastAttributes AttributeTargetMemberAttributes { get; set; }
    }
}
