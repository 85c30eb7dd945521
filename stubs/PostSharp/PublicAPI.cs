// Stand-in for the PublicAPI annotation that 041 takes from the PostSharp namespace (PostSharp is
// not served here). It marks a type or member as public API and has no effect.
using System;

namespace PostSharp
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class PublicAPIAttribute : Attribute
    {
    }
}
