using System;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Результат обновления установленных на рабочей станции лицензий на криптоустройства.
    /// </summary>
    [DataContract]
    public class UpdateCryptoDeviceLicenseResult
    {
        /// <summary>
        /// Код криптоустройства.
        /// </summary>
        [DataMember]
        public string CryptoDeviceTypeCode { get; set; }
        /// <summary>
        /// Серийный номер лицензии.
        /// </summary>
        [DataMember]
        public string LicenseSerialNumber { get; set; }
        /// <summary>
        /// Дата выдачи лицензии.
        /// </summary>
        [DataMember]
        public DateTime? LicenseIssueDate { get; set; }
        /// <summary>
        /// Дата истечения срока действия лицензии.
        /// </summary>
        [DataMember]
        public DateTime? LicenseExpirationDate { get; set; }
        /// <summary>
        /// Успешно.
        /// </summary>
        [DataMember]
        public bool IsSuccessful { get; set; }
        /// <summary>
        /// Ошибка.
        /// </summary>
        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
