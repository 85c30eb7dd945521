/*
 * Static application descriptors: a category code, a localized category name and description, a
 * fixed product description and a version string.
 */
using System.Reflection;
using Aladdin.EMS.Common.Localization;
using SYRERIX.Common;

namespace Aladdin.EMS.Common
{
    public static class VendorAppInfo
    {
        public static readonly string ApplicationCategoryCode = "IMS_BL";
        public static readonly string ApplicationCategoryName = Messages.VendorAppInfo_ApplicationCategory;
        public static readonly string ApplicationCategoryDescription = Messages.VendorAppInfo_ApplicationCategory;
        public static readonly string ApplicationDescription = "JaCarta Management System";

        /// <summary>
        /// Computed once at type initialization from the assembly that holds this class, then
        /// reduced by VersionHelper.GetMajorMinor.
        /// </summary>
        public static readonly string Version = SYRERIX.Common.VersionHelper.GetMajorMinor(
            SYRERIX.Common.AssemblyHelper.GetVersion(Assembly.GetExecutingAssembly()));
    }
}
