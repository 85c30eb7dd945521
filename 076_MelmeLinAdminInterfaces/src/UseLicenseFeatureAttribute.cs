/*
 * Declares an attribute that tags any code element with a license feature name, and allows several
 * on one element.
 */
using System;

namespace MelmeLin.Admin.Interfaces
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class UseLicenseFeatureAttribute : Attribute
    {
        #region Constructor

        public UseLicenseFeatureAttribute(string name)
        {
            // The name is stored as given, without checks for null or empty.
            Name = name;
        }

        #endregion

        #region Properties

        public string Name { get; set; }

        #endregion
    }
}
