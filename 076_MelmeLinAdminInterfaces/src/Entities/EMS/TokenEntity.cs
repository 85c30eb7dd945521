/*
 * Holds one token record: its identity, state, revocation and sync details, an optional owner, and
 * the TokenObjects stored on it. The TokenObjects set starts empty, while User stays null until it
 * is assigned.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    public class TokenEntity
    {
        public TokenEntity()
        {
            // Created empty here so adding objects to a new entity needs no null check; the
            // HashSet ignores an object it already holds.
            this.TokenObjects = new HashSet<TokenObject>();
        }

        public int Id { get; set; }
        public string GlobalId { get; set; }
        public int TokenModelId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public int ObjectVersion { get; set; }
        public bool Initialized { get; set; }
        public bool Enabled { get; set; }
        public int StateMask { get; set; }
        /// <summary>
        /// Nullable, so a token may have no user. Nothing in this class sets User from this value
        /// or the reverse.
        /// </summary>
        public int? UserId { get; set; }
        public DateTime? ManufactureDate { get; set; }
        public DateTime? RevokeDate { get; set; }
        public int? RevokeReason { get; set; }
        public string RevokeComment { get; set; }
        public int? AdminPinSecureId { get; set; }
        public int UnlockCounter { get; set; }
        public bool ConnectedOnline { get; set; }
        public int? PreviousUserId { get; set; }
        public int? Lifetime { get; set; }
        public string BodyId { get; set; }
        public string SkziId { get; set; }
        public string SziId { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public string ModelTag { get; set; }
        public byte[] Authenticator { get; set; }
        public string AuthenticatorProvider { get; set; }
        public int AccountSystemId { get; set; }
        public string ParentObjectId { get; set; }

        public virtual ICollection<TokenObject> TokenObjects { get; set; }
        /// <summary>
        /// Not initialised, so reading it on a new instance gives null.
        /// </summary>
        public virtual UserObjectEntity User { get; set; }
    }
}
