using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>Entity класс сертификата (MelmeLin.Admin.Interfaces.Entities)</summary>
    public class CertificateEntity : ILinqInheritor<Certificate>, IEntityBase, IAuditableEntity
    {
        /// <summary>
        /// Collections start empty so related entries can be added right away.
        /// </summary>
        public CertificateEntity()
        {
            UserCertificates = new HashSet<UserCertificateEntity>();
            MasterKeyCryptoCopies = new HashSet<MasterKeyCryptoCopyEntity>();
        }


        /// <summary>Идентификатор сертификата, уникальный в EAP (БД)</summary>
        public int Id { get; set; }

        /// <summary>Имя владельца сертификата</summary>
        public string Name { get; set; }

        /// <summary>Серийный номер сертификата</summary>
        public string SerialNumber { get; set; }

        /// <summary>SHA1 Thumprint сертификата</summary>
        public string Thumbprint { get; set; }

        /// <summary>Тело сертификата (сырые данные, DER-кодированы)</summary>
        public byte[] Body { get; set; }

        /// <summary>Дата выпуска сертификата (UTC)</summary>
        public DateTime IssuedOn { get; set; }

        /// <summary>Дата прекращения действия сертификата (UTC)</summary>
        public DateTime ExpiredOn { get; set; }

        /// <summary>Маска состояния сертификата</summary>
        public int StateMask { get; set; }

        /// <summary>Провайдер владельца сертификата в EAP</summary>
        public Guid ProviderId { get; set; }

        /// <summary>ID сервера, на котором сгенерирован сертификат (непуст - ключи на сервере, пуст - ключи на клиенте) </summary>
        public int? ServerId { get; set; }

        /// <summary>Дата-время создания объекта</summary>
        public DateTime? CreatedDate { get; set; }

        /// <summary>Дата-время изменения объекта</summary>
        public DateTime? ModifiedDate { get; set; }

        /// <summary>дата-время удаления</summary>
        public DateTime? DeletedDate { get; set; }

        /// <summary>Версия объекта (таймштамп)</summary>
        public byte[] Version { get; set; }

        // ReSharper disable once InconsistentNaming
        /// <summary>Привязки к токенам</summary>
        public virtual ICollection<UserCertificateEntity> UserCertificates { get; set; }

        // ReSharper disable once InconsistentNaming
        /// <summary>Мастер-ключи токенов</summary>
        public virtual ICollection<MasterKeyCryptoCopyEntity> MasterKeyCryptoCopies { get; set; }

        /// <summary>Конструктор из объекта X509Certificate2</summary>
        /// <param name="xCert"></param>
        /// <param name="certType">Маска состояния сертификата</param>
        /// <param name="providerId">Провайдер владельца сертификата в EAP</param>
        public CertificateEntity(X509Certificate2 xCert, CertificateTypeMask certType, Guid providerId)
            : this()
        {
            // RawData is the DER body. Name keeps the full subject DN, while SubjectName below
            // keeps only its first part.
            Body = xCert.RawData;
            StateMask = (int)certType;
            Name = xCert.Subject;
            SerialNumber = xCert.SerialNumber;
            Thumbprint = xCert.Thumbprint;

            FriendlyName = xCert.FriendlyName;
            // Example: "CN=Test, O=Org" gives SubjectName "Test".
            SubjectName = GetCN(xCert.SubjectName.Name);
            IssuerName = GetCN(xCert.IssuerName.Name);

            // GetEffectiveDateString and GetExpirationDateString return local time as text in the
            // current culture. Parsing the text back and converting gives the UTC values these
            // properties are meant to hold. Precision below one second is lost.
            IssuedOn = DateTime.Parse(xCert.GetEffectiveDateString()).ToUniversalTime();
            ExpiredOn = DateTime.Parse(xCert.GetExpirationDateString()).ToUniversalTime();
            ProviderId = providerId;
        }

        /// <summary>
        /// Takes the first comma-separated part of the DN and removes "CN=" from it. If the first
        /// part is another attribute, it is returned with its own prefix. A null DN throws.
        /// </summary>
        private static string GetCN(string fqdn)
        {
            return fqdn.Split(',')[0].Replace(@"CN=", "");
        }

        /// <summary>Конструктор из объекта DataObject</summary>
        public CertificateEntity(MelmeLin.Admin.Interfaces.DataObject.Certificate certificate)
        {
            // Does not chain to the parameterless constructor, so UserCertificates and
            // MasterKeyCryptoCopies stay null here.
            Id = certificate.Id;
            Body = certificate.Body.ToArray();
            StateMask = certificate.StateMask;
            Name = certificate.Name;
            SerialNumber = certificate.SerialNumber;
            Thumbprint = certificate.Thumbprint;
            FriendlyName = certificate.FriendlyName;
            SubjectName = certificate.SubjectName;
            IssuerName = certificate.IssuerName;
            IssuedOn = certificate.IssuedOn;
            ExpiredOn = certificate.ExpiredOn;
            ProviderId = certificate.ProviderId;
        }

        /// <summary>Получить сертификат в формате DataObject</summary>
        public MelmeLin.Admin.Interfaces.DataObject.Certificate ToLinqImpl()
        {
            // Of the collections, only UserCertificates is carried into the data object.
            // MasterKeyCryptoCopies, ServerId, Version and the audit dates are not.
            return new MelmeLin.Admin.Interfaces.DataObject.Certificate
            {
                Id = Id,
                Body = Body,
                StateMask = StateMask,
                Name = Name,
                SerialNumber = SerialNumber,
                Thumbprint = Thumbprint,
                FriendlyName = FriendlyName,
                SubjectName = SubjectName,
                IssuerName = IssuerName,
                IssuedOn = IssuedOn,
                ExpiredOn = ExpiredOn,
                ProviderId = ProviderId,
                UserCertificates = UserCertificates.ToEntitySet<UserCertificate>()
            };
        }

        #region Полученные свойства
        /// <summary>Отображаемое имя (для пользовательских сертификатов)</summary>
        [DataMember]
        public string FriendlyName { get; set; }

        /// <summary>CN владельца сертификата (полный DN в Name)</summary>
        [DataMember]
        public string SubjectName { get; set; }


        /// <summary>CN выпустившего сертификат (полный DN в Name)</summary>
        [DataMember]
        public string IssuerName { get; set; }

        #endregion

        public override string ToString()
        {

            // Prefers FriendlyName; when it is empty, the subject and issuer CNs are used. The
            // expiry is always appended in the current culture's short date format.
            var pattern = FriendlyName;
            if (String.IsNullOrEmpty(pattern))
                pattern = string.Format("Subject: {0}, Issuer: {1}", SubjectName, IssuerName);
            if (String.IsNullOrEmpty(pattern))
                pattern = Name;
            pattern = string.Format("{0}, ValidTo: {1}", pattern, ExpiredOn.ToShortDateString());
            return pattern;

        }


    }
}
