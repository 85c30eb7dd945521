using System;

namespace MelmeLin.Common.Extensibility
{
    /// <summary>
    ///     Names the resource that holds the localized description of an extension assembly
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class AssemblyLocalizableDescriptionAttribute : Attribute
    {
        public AssemblyLocalizableDescriptionAttribute(string baseResourceName, string resourceId)
        {
            BaseResourceName = baseResourceName;
            ResourceId = resourceId;
        }

        public string BaseResourceName { get; private set; }

        public string ResourceId { get; private set; }
    }
}
