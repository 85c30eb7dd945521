/*
 * Holds one profile record and the TokenObjects linked to it, with the collection created empty on
 * construction so callers can add to it at once.
 */
using System;
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    public class ProfileEntity
    {
        public ProfileEntity()
        {
            // A HashSet skips an object it already holds, judged by TokenObject equality.
            this.TokenObjects = new HashSet<TokenObject>();
        }

        public int Id { get; set; }
        public int ProfileId { get; set; }
        public int ObjectVersion { get; set; }
        public int ProfileMetadataId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ProfileValues { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public Guid? ApplicationId { get; set; }
        public bool IsBuiltin { get; set; }

        public virtual ICollection<TokenObject> TokenObjects { get; set; }
    }
}
