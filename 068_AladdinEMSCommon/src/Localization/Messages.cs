// Written for this build: the resource class of Aladdin.EMS.Common.Localization that VendorAppInfo and the
// CA profiles read and no file holds; its keys are the texts (Messages.resx beside it).
namespace Aladdin.EMS.Common.Localization {
    
    internal class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Aladdin.EMS.Common.Localization.Messages", typeof(Messages).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string CpCa20Profile_DisplayTypeName {
            get {
                return ResourceManager.GetString("CpCa20Profile_DisplayTypeName");
            }
        }
        
        internal static string CpCaProfile_DisplayTypeName {
            get {
                return ResourceManager.GetString("CpCaProfile_DisplayTypeName");
            }
        }
        
        internal static string VendorAppInfo_ApplicationCategory {
            get {
                return ResourceManager.GetString("VendorAppInfo_ApplicationCategory");
            }
        }
    }
}
