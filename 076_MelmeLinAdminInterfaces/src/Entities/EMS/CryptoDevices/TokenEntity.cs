/*
 * Plain data class for a token. It holds identity, lifecycle dates, state flags, revocation data,
 * owner ids, and links to the key documents and crypto devices tied to it. The constructor sets
 * both link collections to empty HashSets, so new code can add to them at once without a null
 * check.
 */
#region Using directives

using System;
using System.Collections.Generic;

#endregion

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    /// <summary>
    /// TokenEntity - entity class
    /// </summary>
    public class TokenEntity
    {
        /// <summary>
        /// Constructor
        /// </summary>	
        public TokenEntity()
        {
            // A HashSet skips an element that is already present, judged by the element's own
            // equality.
            CryptoDeviceKeyDocuments = new HashSet<CryptoDeviceKeyDocument>();
            CryptoDevices = new HashSet<CryptoDevice>();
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

        /// <summary>
        /// Here StateMask is an int, unlike the text StateMask on CryptoDeviceItem.
        /// </summary>
        public int StateMask { get; set; }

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

        /// <summary>
        /// Both collections are virtual, so a subclass can override them. Their setters can replace
        /// the constructor's empty sets, including with null.
        /// </summary>
        public virtual ICollection<CryptoDeviceKeyDocument> CryptoDeviceKeyDocuments { get; set; }

        public virtual ICollection<CryptoDevice> CryptoDevices { get; set; }
    }
}
