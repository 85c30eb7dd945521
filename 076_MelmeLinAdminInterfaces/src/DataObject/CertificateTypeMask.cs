#region Using directives


#endregion

namespace MelmeLin.Admin.Interfaces.DataObject
{
    /// <summary>
    /// Тип сертификата (пользователя, оператора)
    /// </summary>
    public enum CertificateTypeMask
    {
        /// <summary>
        /// Zero means the certificate type is not set; User and Operator are the only defined
        /// kinds.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Тип пользовательского сертификата
        /// </summary>
        User = 1,

        /// <summary>
        /// Тип сертификата оператора
        /// </summary>
        Operator = 2
    }
}
