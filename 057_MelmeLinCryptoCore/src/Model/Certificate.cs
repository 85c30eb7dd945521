using System;


namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Сертификат криптоплагина
    /// </summary>
    public class Certificate
    {
        /// <summary>
        /// Внутренний сертификат
        /// </summary>
        private readonly MelmeLin.Cryptography.Certificate internalCertificate;

        /// <summary>
        /// Создает <see cref="Certificate"/> на основе нативного сертификата
        /// </summary>
        internal Certificate(MelmeLin.Cryptography.Certificate certificate)
        {
            internalCertificate = certificate;
        }

        /// <summary>
        /// Нативный сертификат
        /// </summary>
        internal MelmeLin.Cryptography.Certificate NativeCertificate
        {
            get
            {
                return internalCertificate;
            }
        }
    }
}
