using System.Collections.Generic;

using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Команда обновления установленных лицензий на криптоустройства на рабочей станции пользователя.
    /// </summary>
    [DataContract]
    public class UpdateCryptoDeviceLicensesCommandResult : WorkstationCommandResult
    {
        /// <summary>
        /// Результаты обновлений. Установка лицензий.
        /// </summary>
        [DataMember]
        public ICollection<UpdateCryptoDeviceLicenseResult> InstallResults { get; set; }
        /// <summary>
        /// Результаты обновлений. Удаление лицензий.
        /// </summary>
        [DataMember]
        public ICollection<UpdateCryptoDeviceLicenseResult> UninstallResults { get; set; }
    }
}
