using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Лицензия на криптоустройство, установленная на клиенте.
    /// </summary>
    [DataContract]
    public class InstalledCryptoDeviceLicense
    {
        public InstalledCryptoDeviceLicense() { }

        /// <summary>
        /// The type is passed separately because the licence supplies only its own fields here.
        /// Both arguments must be non-null.
        /// </summary>
        public InstalledCryptoDeviceLicense(CryptoDeviceLicense license, CryptoDeviceType cryptoDeviceType)
        {
            this.CryptoDeviceTypeCode = cryptoDeviceType.Code;
            this.SerialNumber = license.SerialNumber;
            this.ValidFrom = license.ValidFrom;
            this.ValidTo = license.ValidTo;
            this.IssuedDate = license.IssuedDate;
            this.IssuedName = license.IssuedName;
            // IsInstalled and IsAttached are not set here and stay false until the caller fills
            // them in.
            this.GrantedName = license.GrantedName;
        }

        /// <summary>
        /// Серийный номер.
        /// </summary>
        [DataMember]
        public string SerialNumber { get; set; }
        /// <summary>
        /// Код типа криптоустройства.
        /// </summary>
        [DataMember]
        public string CryptoDeviceTypeCode { get; set; }
        /// <summary>
        /// Дата, с которой действует.
        /// </summary>
        [DataMember]
        public DateTime? ValidFrom { get; set; }
        /// <summary>
        /// Дата, по которую действует.
        /// </summary>
        [DataMember]
        public DateTime? ValidTo { get; set; }
        /// <summary>
        /// Дата выдачи.
        /// </summary>
        [DataMember]
        public DateTime? IssuedDate { get; set; }
        /// <summary>
        /// Кем выдана.
        /// </summary>
        [DataMember]
        public string IssuedName { get; set; }
        /// <summary>
        /// Кому выдана.
        /// </summary>
        [DataMember]
        public string GrantedName { get; set; }
        /// <summary>
        /// Признак установки лицензии на рабочей станции.
        /// </summary>
        [DataMember]
        public bool IsInstalled { get; set; }
        /// <summary>
        /// Признак подключения криптоустройства к рабочей станции.
        /// </summary>
        [DataMember]
        public bool IsAttached { get; set; }

        /// <summary>
        /// Выполняет конвертацию объекта InstalledCryptoDeviceLicense в объект CryptoDeviceLicense.
        /// </summary>
        /// <remarks>
        /// Id = 0. 
        /// CryptoDeviceId = 0.
        /// CryptoDevice = null.
        /// CryptoDeviceType = null.
        /// CryptoDeviceTypeId = 0.
        /// </remarks>
        public CryptoDeviceLicense ToCryptoDeviceLicense()
        {
            // CryptoDeviceTypeCode, IsInstalled and IsAttached are not carried over. The caller
            // must resolve the type by its code if needed.
            CryptoDeviceLicense license = new CryptoDeviceLicense()
            {
                SerialNumber = this.SerialNumber,
                ValidFrom = this.ValidFrom,
                ValidTo = this.ValidTo,
                IssuedDate = this.IssuedDate,
                IssuedName = this.IssuedName,
                GrantedName = this.GrantedName
            };

            return license;
        }
    }
}
