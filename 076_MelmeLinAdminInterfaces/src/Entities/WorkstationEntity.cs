/*
 * Workstation record with network names, OS and client details, cache and configuration data,
 * activity and audit fields, and its client event logs. ToLinqImpl maps it onto the Workstation
 * data object and parses the stored configuration text into XML along the way.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
	public class WorkstationEntity : IEntityBase, IAuditableEntity, ILinqInheritor<Workstation>
	{
		/// <summary>
		/// ClientEventLogs starts as an empty HashSet, so events can be added to a new workstation
		/// directly.
		/// </summary>
		public WorkstationEntity()
		{
			ClientEventLogs = new HashSet<ClientEventLog>();
		}
		public int Id { get; set; }
		public string NetBIOSName { get; set; }
		public string DnsName { get; set; }
		public string Description { get; set; }
		public string CN { get; set; }
		public string ExternalId { get; set; }
		public bool Enabled { get; set; }
		public int StateMask { get; set; }
		/// <summary>
		/// Configuration holds XML as text, which ToLinqImpl parses. ConfigurationDate is stored
		/// beside it.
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
		public int ActualAuthenticate { get; set; }
		public int ActualClientVersion { get; set; }
		public int? InactivityDaysCount { get; set; }
		public int? AccountSystemId { get; set; }

		public virtual AccountSystem AccountSystem { get; set; }
		public virtual ICollection<ClientEventLog> ClientEventLogs { get; set; }

		/// <summary>
		/// Every field maps one to one except Configuration, and AccountSystem and ClientEventLogs
		/// are not copied. Configuration is parsed with XElement.Parse only when it is non-empty,
		/// so null or an empty string becomes null. Text that is not well-formed XML makes the
		/// conversion throw XmlException.
		/// </summary>
		public Workstation ToLinqImpl()
		{
			return new Workstation
			       	{
			       		Id = Id,
			       		ModifiedDate = ModifiedDate,
			       		DeletedDate = DeletedDate,
			       		CreatedDate = CreatedDate,
			       		AccountSystemId = AccountSystemId,
			       		Description = Description,
			       		Version = Version,
			       		ServerId = ServerId,
			       		ExternalId = ExternalId,
			       		CN = CN,
			       		Enabled = Enabled,
			       		ParentObjectId = ParentObjectId,
			       		LastActivityDate = LastActivityDate,
			       		StateMask = StateMask,
			       		ActualAuthenticate = ActualAuthenticate,
			       		ActualClientVersion = ActualClientVersion,
			       		CacheEnabled = CacheEnabled,
			       		CacheVersion = CacheVersion,
			       		ClientVersion = ClientVersion,
			       		Configuration = !string.IsNullOrEmpty(Configuration) ? XElement.Parse(Configuration) : null,
			       		ConfigurationDate = ConfigurationDate,
			       		DnsName = DnsName,
			       		InactivityDaysCount = InactivityDaysCount,
			       		NetBIOSName = NetBIOSName,
			       		OSName = OSName,
			       		OSVersion = OSVersion,
			       		Platform = Platform,
			       	};
		}
	}
}
