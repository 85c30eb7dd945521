// Stand-in for SYRERIX.WizardFramework.AccessMethodAttribute (SYRERIX framework, not in the tree):
// names a server method that a wizard calls, so that access to the wizard can be checked.
using System;

namespace SYRERIX.WizardFramework
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class AccessMethodAttribute : Attribute
    {
        public AccessMethodAttribute(string method)
        {
            Method = method;
        }

        public string Method { get; private set; }
    }
}
