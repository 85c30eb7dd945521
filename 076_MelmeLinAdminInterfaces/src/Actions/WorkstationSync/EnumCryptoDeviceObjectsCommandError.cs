using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
    /// <summary>
    /// Ошибка комнады запроса установленных криптоустройств и лицензий.
    /// </summary>
    [DataContract]
    public class EnumCryptoDeviceObjectsСommandError
    {
        /// <summary>
        /// Полное имя драйвера, в котором произошла ошибка.
        /// </summary>
        public string CryptoDeviceAdapterTypeName { get; set; }
        /// <summary>
        /// Текст ошибки.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
