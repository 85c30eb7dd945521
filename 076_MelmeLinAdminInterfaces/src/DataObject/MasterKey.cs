// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.
using System;
using System.Data.Linq;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class MasterKey
    {
        public int Id { get; set; }
        public Guid GlobalId { get; set; }
        public int CryptoSettingsId { get; set; }
        public CryptoSetting CryptoSetting { get; set; }
        public int StateMask { get; set; }
        public DateTime IssuedOn { get; set; }
        public DateTime ExpiresOn { get; set; }
        public Binary ControlData { get; set; }
        public DateTime? LastBackupDate { get; set; }
        public DateTime? RevokeDate { get; set; }
        public int? RevokeReason { get; set; }
        public string RevokeComment { get; set; }
        public int? RevokeUserId { get; set; }
        public User User { get; set; }
        public int? ServerId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public Binary Version { get; set; }

        public EntitySet<MasterKeyCryptoCopy> MasterKeyCryptoCopies { get; set; } = new EntitySet<MasterKeyCryptoCopy>();
        public EntitySet<SubMasterKey> SubMasterKeys { get; set; } = new EntitySet<SubMasterKey>();
    }
}
