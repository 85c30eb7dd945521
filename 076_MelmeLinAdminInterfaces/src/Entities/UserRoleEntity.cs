/*
 * Joins a user to a role, with a server id, audit dates and a row version, and converts to the
 * UserRole data object.
 */
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
	public class UserRoleEntity : IEntityBase, IAuditableEntity, ILinqInheritor<UserRole>
	{
		public int Id { get; set; }
		public int UserId { get; set; }
		public int RoleId { get; set; }
		public int? ServerId { get; set; }
		public System.DateTime? CreatedDate { get; set; }
		public System.DateTime? ModifiedDate { get; set; }
		public System.DateTime? DeletedDate { get; set; }
		public byte[] Version { get; set; }

		public virtual RoleEntity Role { get; set; }
		public virtual UserEntity User { get; set; }

		/// <summary>
		/// The User navigation is converted through ToLinq, but Role is not, so only RoleId carries
		/// the role into the result. Version is assigned as is.
		/// </summary>
		public UserRole ToLinqImpl()
		{
			return new UserRole
			       	{
			       		Id = Id,
			       		ModifiedDate = ModifiedDate,
			       		DeletedDate = DeletedDate,
			       		User = User.ToLinq(),
			       		CreatedDate = CreatedDate,
			       		UserId = UserId,
			       		Version = Version,
			       		ServerId = ServerId,
			       		RoleId = RoleId
			       	};
		}
	}
}
