// Stand-in for SYRERIX.Common.Net35Extensions.OperationNameAttribute (SYRERIX framework, not in the
// tree): names the access right that a service operation requires.
using System;

namespace SYRERIX.Common.Net35Extensions
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class OperationNameAttribute : Attribute
    {
        public OperationNameAttribute(string operationName)
        {
            OperationName = operationName;
        }

        public string OperationName { get; private set; }
    }
}
