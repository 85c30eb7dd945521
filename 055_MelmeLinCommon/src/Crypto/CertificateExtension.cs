using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace MelmeLin.Common.Crypto
{
    /// <summary>
    /// Дргнные об ошибке расширения при создании или разборе его.
    /// </summary>
    public class ExtensionError
    {
        /// <summary>
        /// Идентификатор расширения.
        /// </summary>
        public string Oid { get; set; }

        /// <summary>
        /// Описание ошибки.
        /// </summary>
        public string Error { get; set; }
    }

    /// <summary>
    /// Расширение сертификата.
    /// </summary>
    [DataContract]
    [KnownType(typeof(TemplateNameExtension))]
    [KnownType(typeof(EnhancedKeyUsageExtension))]
    [KnownType(typeof(TemplateInformationExtension))]
    [KnownType(typeof(CertificatePoliciesExtention))]
    [KnownType(typeof(SubjectSignToolExtension))]
    [KnownType(typeof(SubjectAlternativeNamesExtension))]
    [KnownType(typeof(KeyUsageExtension))]
    [KnownType(typeof(SubjectKeyIdentifierExtension))]
    [KnownType(typeof(IssuerSignToolExtension))]
    [KnownType(typeof(AuthorityKeyIdentifierExtension))]
    [KnownType(typeof(AuthorityInfoAccessExtension))]
    [KnownType(typeof(DistributionPointsExtension))]
#pragma warning disable 612
    [KnownType(typeof(BasicContraintsExtension))]
#pragma warning restore 612
    public abstract class CertificateExtension
    {
        /// <summary>
        /// Тип расширения. Устанавливается значением Value из
        /// атрибута ObjectIdentifierAttribute, если он есть у класса.
        /// </summary>
        [IgnoreDataMember]
        public abstract string Oid
        {
            // Each subclass returns a fixed identifier, and it is not serialized. After
            // deserialization the concrete type, resolved through the KnownType list on this
            // class, decides the Oid. A new extension class needs its own KnownType entry, or the
            // data contract serializer rejects it when it arrives as a CertificateExtension.
            get;
        }

        /// <summary>
        /// Критичное ли это расширение.
        /// </summary>
        [DataMember]
        public bool Critical { get; set; }
    }

    /// <summary>
    /// Расширение сертификата для шаблонов.
    /// </summary>
    [DataContract]
    public class TemplateInformationExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The Windows certificate template information extension identifier.
            get { return "1.3.6.1.4.1.311.21.7"; }
        }

        /// <summary>
        /// Шаблон.
        /// </summary>
        [DataMember]
        public string TemplateOid { get; set; }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            return string.Format(
                "Type: {0}, TemplateOid: {1}, Critical: {2}",
                GetType().Name, TemplateOid ?? "null", Critical);
        }
    }

    /// <summary>
    /// Расширения сертификата для шаблонов.
    /// </summary>
    [DataContract]
    public class TemplateNameExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The Windows certificate template name extension identifier.
            get { return "1.3.6.1.4.1.311.20.2"; }
        }

        /// <summary>
        /// Название шаблона.
        /// </summary>
        [DataMember]
        public string TemplateName { get; set; }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            return string.Format("Type: {0}, TemplateName: {1}, Critical: {2}",
                GetType().Name, TemplateName ?? "null", Critical);
        }
    }

    /// <summary>
    /// Расширения сертификата.
    /// </summary>
    [DataContract]
    public class KeyUsageExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The X.509 key usage extension identifier.
            get { return "2.5.29.15"; }
        }

        /// <summary>
        /// Значимые идентификаторы.
        /// </summary>
        [DataMember]
        public KeyUsage KeyUsage { get; set; }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            return string.Format("Type: {0}, KeyUsage: {1}, Critical: {2}",
                GetType().Name, KeyUsage, Critical);
        }
    }
    
    /// <summary>
    /// Расширения сертификата.
    /// </summary>
    [DataContract]
    public class EnhancedKeyUsageExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The X.509 extended key usage extension identifier.
            get { return "2.5.29.37"; }
        }

        /// <summary>
        /// Значимые идентификаторы.
        /// </summary>
        [DataMember]
        public string[] Oids { get; set; }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            // An empty or null list both print as an empty Oids value, so the text does not tell
            // the two apart.
            string oids = null;

            if (Oids != null && Oids.Length > 0)
            {
                oids = String.Join(",", Oids);
            }

            return string.Format("Type: {0}, Oids: {1}, Critical: {2}",
                GetType().Name, oids, Critical);
        }
    }

    /// <summary>
    /// Расширения сертификата.
    /// </summary>
    [DataContract]
    public class CertificatePoliciesExtention : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The X.509 certificate policies extension identifier.
            get { return "2.5.29.32"; }
        }

        /// <summary>
        /// Значимые идентификаторы.
        /// </summary>
        [DataMember]
        public string[] Oids { get; set; }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            // An empty or null list both print as an empty Oids value; for example { "1.2", "1.3"
            // } prints as "1.2,1.3".
            string oids = null;

            if (Oids != null && Oids.Length > 0)
            {
                oids = String.Join(",", Oids);
            }

            return string.Format("Type: {0}, Oids: {1}, Critical: {2}",
                GetType().Name, oids, Critical);
        }
    }
    
    /// <summary>
    /// Расширение субъекта для имени средства ЭП.
    /// </summary>
    [DataContract]
    public class SubjectSignToolExtension : CertificateExtension
    {
         /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // Fixed identifier of the subject signing tool extension; ToolName is printed as it
            // is, and a null prints as empty.
            get { return "1.2.643.100.111"; }
        }

        /// <summary>
        /// Имя средства электронной подписи.
        /// </summary>
        [DataMember]
        public string ToolName { get; set; }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            return string.Format("Type: {0}, ToolName: {1}, Critical: {2}",
                GetType().Name, ToolName, Critical);
        }
    }
    
    /// <summary>
    /// Альтернативное имя.
    /// </summary>
    [DataContract]
    [KnownType(typeof(OtherName))]
    [KnownType(typeof(DirectoryName))]
    public class AlternativeName
    {
        /// <summary>
        /// Тип альтернативного имени.
        /// </summary>
        [DataMember]
        public AlternativeNameType NameType { get; set; }

        /// <summary>
        /// Значение альтернативного имени.
        /// </summary>
        [DataMember]
        public string Value { get; set; }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            // The subclasses OtherName and DirectoryName override this format and are listed as
            // KnownType, so they keep their own fields when serialized as AlternativeName.
            return string.Format("NameType:'{0}', Value:'{1}'",
                NameType, Value);
        }
    }

    /// <summary>
    /// Альтернативное имя.
    /// </summary>
    [DataContract]
    public class OtherName : AlternativeName
    {
        /// <summary>
        /// Идентификатор типа Other Name.
        /// </summary>
        [DataMember]
        public string TypeID { get; set; }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            // Adds TypeID between the type and the value; Value is printed as it is.
            return string.Format("NameType:'{0}', TypeID:'{1}', Value:'{2}'",
                NameType, TypeID, Value);
        }
    }

    /// <summary>
    /// Альтернативное имя.
    /// </summary>
    [DataContract]
    public class DirectoryName : AlternativeName
    {
        /// <summary>
        /// Компоненты имени.
        /// </summary>
        [DataMember]
        public DNComponent[] Components { get; set; }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            // The base Value field is not used here; the text is built only from Components.
            StringBuilder builder = new StringBuilder();
            if (this.Components != null)
            {
                // Each component is wrapped in brackets with no separator, for example two
                // components give "[a][b]". Null Components gives an empty value.
                foreach (DNComponent dnc in this.Components)
                    builder.AppendFormat("[{0}]", dnc);
            }
            return string.Format("NameType:'{0}',Value:'{1}'", NameType, builder.ToString());
        }
    }

    /// <summary>
    /// Расширения сертификата.
    /// </summary>
    [DataContract]
    public class SubjectAlternativeNamesExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The X.509 subject alternative name extension identifier.
            get { return "2.5.29.17"; }
        }

        /// <summary>
        /// Значимые идентификаторы.
        /// </summary>
        [DataMember]
        public AlternativeName[] Names { get; set; }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            // The default here is an empty string rather than null; each name uses its own
            // ToString, so a directory name inside the list keeps its bracketed components.
            string names = string.Empty;

            if (Names != null && Names.Length > 0)
            {
                // A null element in Names would throw here, because ToString is called on each
                // element.
                names = string.Join(",", Names.Select(s => s.ToString()));
            }

            return string.Format("Type: {0}, AltNames: {1}, Critical: {2}",
                GetType().Name, names, Critical);
        }
    }

    /// <summary>
    /// Атрибуты средства ЭП издателя
    /// </summary>
    [DataContract]
    public class IssuerSignToolExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // Fixed identifier of the issuer signing tool extension; all four string fields are
            // carried as plain text.
            get { return "1.2.643.100.112"; }
        }

        /// <summary>
        /// Средство ЭП издателя
        /// </summary>
        [DataMember]
        public string SignTool { get; set; }

        /// <summary>
        /// Сертификат средства ЭП издателя
        /// </summary>
        [DataMember]
        public string SignToolCert { get; set; }

        /// <summary>
        /// Средство УЦ
        /// </summary>
        [DataMember]
        public string CATool { get; set; }
        

        /// <summary>
        /// Сертификат средства УЦ
        /// </summary>
        [DataMember]
        public string CAToolCert { get; set; }

    }
    
    /// <summary>
    /// Идентификатор ключа субъекта
    /// </summary>
    [DataContract]
    public class SubjectKeyIdentifierExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The X.509 subject key identifier extension identifier; Value holds the raw
            // identifier bytes.
            get { return "2.5.29.14"; }
        }

        /// <summary>
        /// Значимые идентификаторы.
        /// </summary>
        [DataMember]
        public byte[] Value { get; set; }
    }

    /// <summary>
    /// Идентификатор открытого ключа УЦ.
    /// </summary>
    [DataContract]
    public class AuthorityKeyIdentifierExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The X.509 authority key identifier extension identifier. Any of the three fields may
            // be left unset.
            get { return "2.5.29.35"; }
        }

        /// <summary>
        /// Значимые идентификаторы.
        /// </summary>
        [DataMember]
        public byte[] KeyIdentifier { get; set; }

        /// <summary>
        ///  Значимые серийный номер.
        /// </summary>
        [DataMember]
        public byte[] AuthorityCertSerialNumber { get; set; }

        /// <summary>
        /// Значимый имя издателя сертификата.
        /// </summary>
        [DataMember]
        public DistinguishedName AuthorityCertIssuer { get; set; }


    }
    
    /// <summary>
    /// Информация доступа.
    /// </summary>
    [DataContract]
    public class InfoAccess
    {
        /// <summary>
        /// Метод доступа.
        /// </summary>
        [DataMember]
        public string AccessMethod { get; set; }

        /// <summary>
        /// URL точки доступа.
        /// </summary>
        [DataMember]
        public string AccessLocation { get; set; }
    }
    
    /// <summary>
    /// Расширение авторизации УЦ.
    /// </summary>
    [DataContract]
    public class AuthorityInfoAccessExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The authority information access extension identifier; each InfoAccess pairs a
            // method identifier with a location.
            get { return "1.3.6.1.5.5.7.1.1"; }
        }

        /// <summary>
        /// Информация доступа.
        /// </summary>
        [DataMember]
        public InfoAccess[] Infos { get; set; }
    }

    /// <summary>
    /// Точка распространения.
    /// </summary>
    [DataContract]
    public class DistributionPoint
    {
        /// <summary>
        /// Точка распространения URL или UNC имя.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
    
    /// <summary>
    /// Точки распространения.
    /// </summary>
    [DataContract]
    public class DistributionPointsExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The X.509 CRL distribution points extension identifier.
            get { return "2.5.29.31"; }
        }

        /// <summary>
        /// Точки распространения.
        /// </summary>
        [DataMember]
        public DistributionPoint[] Points { get; set; }
    }

    /// <summary>
    /// Расширение базовых ограничений.
    /// </summary>
    [DataContract]
    public class BasicContraintsExtension : CertificateExtension
    {
        /// <summary>
        /// Тип расширения.
        /// </summary>
        [IgnoreDataMember]
        public override string Oid
        {
            // The X.509 basic constraints extension identifier. PathLenConstraint has no
            // DataMember attribute, so only SubjectType and Critical travel in the contract.
            get { return "2.5.29.19"; }
        }

        /// <summary>
        /// Тип субъекта.
        /// </summary>
        [DataMember]
        public BasicContraintsSubjectType SubjectType { get; set; }

        /// <summary>
        /// Ограничение на разрешения цепочек.
        /// </summary>
        public int? PathLenConstraint { get; set; }
    }
}
