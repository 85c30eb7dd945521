/*
 * Maps a row joining OperationId and RoleId, with an optional ServerId, nullable created, modified
 * and deleted timestamps and a Version byte array, plus navigation properties to both ends.
 */
using System;

namespace MelmeLin.Admin.Interfaces.Entities
{
    [DisableSoftDelete]
    public class RoleOperationEntity : IAuditableEntity
    {
        public int OperationId { get; set; }
        public int RoleId { get; set; }
        public int? ServerId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public byte[] Version { get; set; }

        public virtual OperationEntity Operation { get; set; }
        public virtual RoleEntity Role { get; set; }
    }
}
