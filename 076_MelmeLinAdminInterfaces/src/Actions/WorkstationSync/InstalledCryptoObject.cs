using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Пара (криптоустройство, выданная лицензия).
    /// </summary>
    [DataContract]
    public class InstalledCryptoObject
    {
        /// <summary>
        /// Parameterless constructor for deserialization. Both members stay null until they are
        /// set.
        /// </summary>
        public InstalledCryptoObject() { }

        /// <summary>
        /// Stores the references exactly as passed. Either one may be null, for example a device
        /// with no licence.
        /// </summary>
        public InstalledCryptoObject(InstalledCryptoDevice cryptoDevice, InstalledCryptoDeviceLicense cryptoDeviceLicense)
        {
            this.CryptoDevice = cryptoDevice;
            this.CryptoDeviceLicense = cryptoDeviceLicense;
        }

        /// <summary>
        /// Установленное криптоустройство.
        /// </summary>
        [DataMember]
        public InstalledCryptoDevice CryptoDevice { get; set; }
        /// <summary>
        /// Лицензия на криптоустройство, установленная на рабочей станции.
        /// </summary>
        [DataMember]
        public InstalledCryptoDeviceLicense CryptoDeviceLicense { get; set; }
    }
}
