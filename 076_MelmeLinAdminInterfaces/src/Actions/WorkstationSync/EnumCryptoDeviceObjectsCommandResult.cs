using System.Collections.Generic;

using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Команда результат запроса списка установленных криптоустройств с лицензиями.
    /// </summary>
    [DataContract]
    public class EnumCryptoDeviceObjectsCommandResult : WorkstationCommandResult
    {
        /// <summary>
        /// Перечень установленных криптоустройств.
        /// </summary>
        [DataMember]
        public ICollection<InstalledCryptoObject> InstalledCryptoObjects { get; set; }

        /// <summary>
        /// Список ошибок.
        /// </summary>
        [DataMember]
        public ICollection<EnumCryptoDeviceObjectsСommandError> Errors { get; set; }
    }
}
