using System;
using System.Security.Cryptography.X509Certificates;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Common.Crypto
{
    /// <summary>
    /// Представляет расширенную информацию о сертификате. Такая информация
    /// содержит не только парамет @class X509Certificate2, но также явно указывает
    /// и откуда был получен этот сертификат.
    /// </summary>
    public class CertificateInfo
    {
        /// <summary>
        /// Создает экземпляр класса @class CertificateInfo для сертификата из хранилища @value  CertificateLocationStore.CurrentUser.
        /// </summary>
        /// <param name="certificate">Сертификат Windows</param>
        public CertificateInfo(X509Certificate2 certificate)
        {
            // A certificate from the user store has no Token or TokenCertificate, so every
            // property below reads from Certificate alone.
            Certificate = certificate;
            LocationStore = CertificateLocationStore.CurrentUser;
        }

        /// <summary>
        /// Создает экземпляр класса @class CertificateInfo для сертификата из хранилища @vale CertificateLocationStore.Token.
        /// </summary>
        /// <param name="token">Токен устройства.</param>
        /// <param name="tokenCertificate">Сертификат токена.</param>
        public CertificateInfo(IPhysicalToken token, ITokenCertificate tokenCertificate)
        {
            // A token certificate keeps both the token record and an X509Certificate2 parsed from
            // its Body. The parse throws if Body is null or not a valid certificate, and then no
            // instance is created.
            Token = token;
            TokenCertificate = tokenCertificate;
            Certificate = new X509Certificate2(tokenCertificate.Body);
            LocationStore = CertificateLocationStore.Token;
        }

        /// <summary>
        /// Получает или задает тип хранилища, из которого получен сертификат.
        /// </summary>
        public CertificateLocationStore LocationStore { get; set; }

        /// <summary>
        /// Получает сертификат X509.
        /// </summary>
        public X509Certificate2 Certificate { get; private set; }

        /// <summary>
        /// Устанавливает или получает сертификат @class TokenCertificate.
        /// </summary>
        public ITokenCertificate TokenCertificate { get; private set; }

        /// <summary>
        /// Получает токен из которого получен сертификат или null, если сетификат не из хранилища токена.
        /// </summary>
        public IPhysicalToken Token { get; private set; }

        /// <summary>
        /// Получает отпечаток сертификата.
        /// </summary>
        public string Thumbprint
        {
            // The token record is checked last, so for a token certificate its Thumbprint
            // overrides the one of the parsed certificate. "Undefined" is returned only when both
            // are null.
            get
            {
                string str = "Undefined"; 

                if (Certificate != null) 
                    str = Certificate.Thumbprint;
                
                if (TokenCertificate != null) 
                    str = TokenCertificate.Thumbprint;

                return str;
            }
        }

        /// <summary>
        /// Получает серийный номер сертификата.
        /// </summary>
        public string SerialNumber
        {
            // Same precedence as Thumbprint: the token record's value wins when present.
            get
            {
                string str = "Undefined";

                if (Certificate != null) 
                    str = Certificate.SerialNumber;
                
                if (TokenCertificate != null) 
                    str = TokenCertificate.SerialNumber;

                return str;
            }
        }

        /// <summary>
        /// Получает субъект сертификата.
        /// </summary>
        public string Subject
        {
            // The token record's SubjectName wins over the parsed certificate's Subject, so the
            // two formats may differ between user-store and token entries.
            get
            {
                string str = "Undefined";

                if (Certificate != null) 
                    str = Certificate.Subject;
                
                if (TokenCertificate != null) 
                    str = TokenCertificate.SubjectName;

                return str;
            }
        }

        /// <summary>
        /// Получает издателя сертификата.
        /// </summary>
        public string Issuer
        {
            // The token record's IssuerName wins over the parsed certificate's Issuer.
            get
            {
                string str = "Undefined";

                if (Certificate != null) 
                    str = Certificate.Issuer;
                
                if (TokenCertificate != null) 
                    str = TokenCertificate.IssuerName;

                return str;
            }
        }

        /// <summary>
        /// Получает дату окончания срока сертификата.
        /// </summary>
        public DateTime ExpireDate
        {
            // Unlike the string properties, the parsed certificate is checked first here, so its
            // NotAfter wins over the token's ExpiredOn. MinValue means neither is available.
            get
            {
                if (Certificate != null) 
                    return Certificate.NotAfter;
                
                if (TokenCertificate != null) 
                    return TokenCertificate.ExpiredOn;

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Получает имя хранилища из которого получен сертификат.
        /// </summary>
        public string LocationName
        {
            // The location follows LocationStore, which has a public setter and can be changed
            // after construction, not from whether a token is set.
            get
            {
                string str = "Undefined";
                
                switch (LocationStore)
                {
                    case CertificateLocationStore.CurrentUser:
                        str = Messages.CertificateInfo_UserCertificates;
                        break;
                    
                    case CertificateLocationStore.Token:
                        // A Token-store entry with no token still gives "Undefined" rather than
                        // throwing.
                        str = Token != null ? Token.ToString() : "Undefined";
                        break;
                    
                    default:
                        str = "Undefined";
                        break;
                }

                return str;
            }
        }
    }
}
