using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Криптоустройство, установленное на клиенте.
    /// </summary>
    [DataContract]
    public class InstalledCryptoDevice
    {
        public InstalledCryptoDevice() { }

        /// <summary>
        /// Copies a flat snapshot of the entity. Throws NullReferenceException if cryptoDevice or
        /// its CryptoDeviceType is null.
        /// </summary>
        public InstalledCryptoDevice(CryptoDevice cryptoDevice)
        {
            // Only the type code is kept. ToCryptoDevice does not restore the type from it.
            this.TypeCode = cryptoDevice.CryptoDeviceType.Code;
            this.Number = cryptoDevice.Number;
            this.InstallLocation = cryptoDevice.InstallLocation;
            this.Description = cryptoDevice.Description;
            this.StartDate = cryptoDevice.StartDate;
            this.EndDate = cryptoDevice.EndDate;
            this.ReceivedFrom = cryptoDevice.ReceivedFrom;
            this.WorkstationId = cryptoDevice.WorkstationId;
            this.WorkstationName = cryptoDevice.WorkstationName;
        }

        /// <summary>
        /// Код типа криптоустройства.
        /// </summary>
        [DataMember]
        public string TypeCode { get; set; }
        /// <summary>
        /// Серийный номер.
        /// </summary>
        [DataMember]
        public string Number { get; set; }
        /// <summary>
        /// Место инсталляции.
        /// </summary>
        [DataMember]
        public string InstallLocation { get; set; }
        /// <summary>
        /// Описание.
        /// </summary>
        [DataMember]
        public string Description { get; set; }
        /// <summary>
        /// Дата начала действия.
        /// </summary>
        [DataMember]
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// Дата окончания действия.
        /// </summary>
        [DataMember]
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// От кого получено.
        /// </summary>
        [DataMember]
        public string ReceivedFrom { get; set; }
        /// <summary>
        /// Id рабочей станции.
        /// </summary>
        [DataMember]
        public int? WorkstationId { get; set; }
        /// <summary>
        /// Имя рабочей станции.
        /// </summary>
        [DataMember]
        public string WorkstationName { get; set; }

        /// <summary>
        /// Выполняет конвертацию объекта InstalledCryptoDevice в объект CryptoDevice.
        /// </summary>
        /// <remarks>Id = 0. 
        /// CryptoDeviceLicenses = null.
        /// CryptoDeviceType = null.
        /// CryptoDeviceTypeId = 0.
        /// ScanDate = null.
        /// StateId = 0.
        /// StateInternalCode = null.
        /// </remarks>
        public CryptoDevice ToCryptoDevice()
        {
            // Only the copied descriptive fields are set. Ids, type, state and licences keep their
            // defaults, so the result is not linked to a stored entity.
            CryptoDevice cryptoDevice = new CryptoDevice()
            {
                Number = this.Number,
                InstallLocation = this.InstallLocation,
                Description = this.Description,
                StartDate = this.StartDate,
                EndDate = this.EndDate,
                ReceivedFrom = this.ReceivedFrom,
                WorkstationId = this.WorkstationId,
                WorkstationName = this.WorkstationName
            };

            return cryptoDevice;
        }
    }
}
