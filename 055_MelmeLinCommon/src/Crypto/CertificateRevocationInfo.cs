using System.Runtime.Serialization;
using System.ServiceModel;

namespace MelmeLin.Common.Crypto
{
    /// <summary>
    /// Информация об отзыве сертификата.
    /// </summary>
    [DataContract]
    public class CertificateRevocationInfo
    {
        /// <summary>
        /// Серийный номер сертификата в десятеричной строковой системе.
        /// Например: "40176248577934087823180970091"
        /// </summary>
        [DataMember]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Причина отзыва сертификата.
        /// </summary>
        [DataMember]
        public CertificateRevocationReason Reason { get; set; }
    }
}
