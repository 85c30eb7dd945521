// Written for this build: the resource class of MelmeLin.Client.TransportManager.Localization that the component reads and no file
// holds; its keys are the texts (Messages.resx beside it).
namespace MelmeLin.Client.TransportManager.Localization {
    
    internal class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MelmeLin.Client.TransportManager.Localization.Messages", typeof(Messages).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string TransportManager_MethodCallError {
            get {
                return ResourceManager.GetString("TransportManager_MethodCallError");
            }
        }
    }
}
