// Written for this build: the base of CacheNotification and OperationNotification, which read Type.
namespace MelmeLin.Admin.Interfaces.DataObject
{
	public class Notification
	{
		public Transport.NotificationType Type { get; set; }
	}
}
