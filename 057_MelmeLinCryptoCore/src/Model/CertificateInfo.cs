using System;


namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Сведения о сертификате, выбранном в криптоплагине
    /// </summary>
    public class CertificateInfo
    {
        /// <summary>
        /// Внутренние сведения о сертификате
        /// </summary>
        private readonly MelmeLin.Cryptography.CertificateInfo internalInfo;

        /// <summary>
        /// Создает <see cref="CertificateInfo"/> на основе нативных сведений
        /// </summary>
        internal CertificateInfo(MelmeLin.Cryptography.CertificateInfo info)
        {
            internalInfo = info;
        }
    }
}
