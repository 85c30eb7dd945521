using System.Collections.Generic;

using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Команда обновления установленных лицензий на криптоустройства на рабочей станции пользователя.
    /// </summary>
    [DataContract]
    public class UpdateCryptoDeviceLicensesCommand : WorkstationCommand
    {
        /// <summary>
        /// Лицензии, для которых нужно установить ключ активации.
        /// </summary>
        [DataMember]
        public ICollection<InstalledCryptoDeviceLicense> CryptoLicensesToInstall { get; set; }
        /// <summary>
        /// Лицензии, для которых нужно прекратить действие ключа активации.
        /// </summary>
        [DataMember]
        public ICollection<InstalledCryptoDeviceLicense> CryptoLicensesToUninstall { get; set; }
    }
}
