/*
 * Holds one workstation record: names, OS and client details, configuration text with its date,
 * cache settings and audit dates. Unlike the other entities here, it has no collection or
 * navigation property.
 */
using System;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    public class WorkstationObjectEntity
    {
        public int Id { get; set; }
        public string NetBIOSName { get; set; }
        public string DnsName { get; set; }
        public string Description { get; set; }
        public string CN { get; set; }
        public string ExternalId { get; set; }
        public bool Enabled { get; set; }
        public int StateMask { get; set; }
        /// <summary>
        /// Stored as plain text, with ConfigurationDate kept separately; nothing in this class ties
        /// one to the other.
        /// </summary>
        public string Configuration { get; set; }
        public DateTime? ConfigurationDate { get; set; }
        public string ParentObjectId { get; set; }
        public bool CacheEnabled { get; set; }
        public long CacheVersion { get; set; }
        public int? ServerId { get; set; }
        public string OSName { get; set; }
        public string OSVersion { get; set; }
        public string Platform { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public byte[] Version { get; set; }
        public DateTime? LastActivityDate { get; set; }
        public string ClientVersion { get; set; }
        public int? AccountSystemId { get; set; }
    }
}
