/*
 * Links a user to a certificate, with a server id, audit dates and a row version, and converts to
 * the UserCertificate data object.
 */
using System.Data.Linq;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
	public class UserCertificateEntity : ILinqInheritor<UserCertificate>, IEntityBase, IAuditableEntity
	{
		public int Id { get; set; }
		public int UserId { get; set; }
		public int CertificateId { get; set; }
		public int? ServerId { get; set; }
		public System.DateTime? CreatedDate { get; set; }
		public System.DateTime? ModifiedDate { get; set; }
		public System.DateTime? DeletedDate { get; set; }
		public byte[] Version { get; set; }

		public virtual CertificateEntity Certificate { get; set; }
		public virtual UserEntity User { get; set; }

		/// <summary>
		/// Version is wrapped in a System.Data.Linq Binary, and a null Version stays null. The
		/// Certificate and User navigations are not copied, so the result carries their ids only.
		/// </summary>
		public UserCertificate ToLinqImpl()
		{
			return new UserCertificate
			       	{
			       		Id = Id,
			       		UserId = UserId,
			       		CertificateId = CertificateId,
			       		ServerId = ServerId,
			       		CreatedDate = CreatedDate,
			       		ModifiedDate = ModifiedDate,
			       		DeletedDate = DeletedDate,
			       		Version = Version != null ? new Binary(Version) : null,
			       	};
		}
	}
}
