/*
 * Holds one user account record with contact fields, state, password dates and the tokens linked
 * to the user.
 */
using System;
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    public class UserObjectEntity
    {
        public UserObjectEntity()
        {
            // Starts as an empty HashSet so tokens can be added right away; a token already in the
            // set is not added twice.
            this.Tokens = new HashSet<TokenEntity>();
        }

        public int Id { get; set; }
        public string AccountName { get; set; }
        public string FullName { get; set; }
        public string Description { get; set; }
        public string Department { get; set; }
        public string Title { get; set; }
        public string CN { get; set; }
        public string ExternalId { get; set; }
        public string Mail { get; set; }
        public string OtherMailBox { get; set; }
        public bool Enabled { get; set; }
        public int StateMask { get; set; }
        public int? ServerId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public byte[] Version { get; set; }
        public DateTime? LastActivityDate { get; set; }
        public int BaseAccountSystemId { get; set; }
        public int? PasswordSecureId { get; set; }
        public DateTime? PasswordExpirationDate { get; set; }
        public DateTime? PasswordCommencementDate { get; set; }
        public string BaseParentObjectId { get; set; }

        /// <summary>
        /// Reverse side of TokenEntity.User; neither class keeps the two sides in step.
        /// </summary>
        public virtual ICollection<TokenEntity> Tokens { get; set; }
    }
}
