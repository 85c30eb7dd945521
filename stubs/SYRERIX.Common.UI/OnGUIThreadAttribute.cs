// Stand-in for SYRERIX.Common.UI.OnGUIThreadAttribute (SYRERIX framework, not in the tree).
// In the original a woven aspect moves the call onto the UI thread; without the weaver it is a
// plain marker attribute and the method runs on the calling thread.
using System;

namespace SYRERIX.Common.UI
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class OnGUIThreadAttribute : Attribute
    {
    }
}
