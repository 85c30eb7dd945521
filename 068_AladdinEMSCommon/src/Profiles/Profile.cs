/*
 * Abstract root shared by every profile type: identity, version, connector, applet and state
 * fields. Each concrete class must supply DisplayTypeName.
 */
using MelmeLin.Common.Clients;
using MelmeLin.Admin.Interfaces.Entities;

namespace Aladdin.EMS.Common.Profiles
{
	public abstract class Profile
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string ConnectorId { get; set; }
		public SyncObjectProfileState State { get; set; }
		public int ProfileVersion { get; set; }
		public int GlobalId { get; set; }
		public string AppletId { get; set; }
		public int ProfileMetadataId { get; set; }

		public abstract string DisplayTypeName { get; }
		public bool RevokeOnDeny { get; set; }
	}
}
