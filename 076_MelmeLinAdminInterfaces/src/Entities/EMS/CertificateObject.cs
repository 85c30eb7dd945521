/*
 * Wraps a certificate and its key details as a TokenObject and keeps the parsed certificate fields
 * in step with the raw body. Assigning CertBody runs UpdateCertificateBodyProperties, which clears
 * the parsed fields and refills them from an X509Certificate2 built from the bytes. CopyParameters
 * and Wrap rely on that setter to re-derive Subject, Thumbprint and the validity dates.
 * DisplayName and ToString parse the body again on each call rather than reading the stored
 * fields. CertificateObjectSearchParameter carries store and user-name filters and adds value
 * equality on top of BaseSearchParam.
 */
using System;
using System.Linq;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Serialization;
using MelmeLin.Common.Crypto;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.SmartList;
using MelmeLin.Admin.Interfaces.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    public class CertificateObject : TokenObject, IWrapping<TokenObject>
    {
        #region Params

        public static class Params
        {
            public const string WorkstationId = "WorkstationId";
            public const string Store = "Store";

            /// <summary>
            /// Default sort on Store, typed as int and placed at VisibleIndex 1.
            /// </summary>
            public static readonly SortPropertyInfo DefaultSortPropertyInfo = new SortPropertyInfo
                    (
                        "Store", "Store", DisplayNames.CERTIFICATE_OBJECT_STORE, typeof(int)
                    )
            {
                DefaultSort = true, VisibleIndex = 1
            };

            /// <summary>
            /// DefaultSortPropertyInfo must stay declared above this array, because static fields
            /// initialise in text order and the array would otherwise capture null.
            /// </summary>
            public static readonly SortPropertyInfo[] SortPropertyInfos =
                    {
                        DefaultSortPropertyInfo
                    };
        }

        #endregion Params

        #region Derived from DataObject
        /// <summary>
        /// Holds the caller's array itself, so later changes to that array are not reflected in the
        /// parsed fields until CertBody is set again.
        /// </summary>
        private byte[] _fieldCertBody;
        public byte[] CertBody
        {
            get { return _fieldCertBody; }
            // Every assignment, including null, re-derives the parsed fields through
            // UpdateCertificateBodyProperties.
            set
            {
                _fieldCertBody = value;
                UpdateCertificateBodyProperties();
            }
        }

        #endregion
        #region CertificateObject : TokenObject + Parameters

        public string ContainerName { get; set; }
        public string KeyId { get; set; }
        public int KeySpecMask { get; set; }
        public string ProviderName { get; set; }
        public int? KeysBackupSecureId { get; set; }

        public string Subject { get; set; }
        public string SerialNumber { get; set; }
        public string Thumbprint { get; set; }
        public DateTime? IssuedOn { get; set; }
        public DateTime? ExpiredOn { get; set; }
        public int? WorkstationId { get; set; }
        public int? Store { get; set; }
        public bool HasPrivateKey { get; set; }
        public string UserName { get; set; }
        public string FileName { get; set; }
        public string Issuer { get; set; }
        public int CryptographyTypeId { get; set; }

        /// <summary>
        /// Each line casts source to CertificateObject, so passing another TokenObject type throws
        /// InvalidCastException after base.CopyParameters has already copied the base fields.
        /// Thumbprint, IssuedOn and ExpiredOn are not copied directly; they are parsed from the
        /// body.
        /// </summary>
        public override void CopyParameters(TokenObject source)
        {
            base.CopyParameters(source);

            Store = ((CertificateObject)source).Store;
            ProviderName = ((CertificateObject)source).ProviderName;
            ContainerName = ((CertificateObject)source).ContainerName;
            KeyId = ((CertificateObject)source).KeyId;
            KeySpecMask = ((CertificateObject)source).KeySpecMask;
            SerialNumber = ((CertificateObject)source).SerialNumber;
            KeysBackupSecureId = ((CertificateObject)source).KeysBackupSecureId;
            ExportableState = ((CertificateObject)source).ExportableState;
            WorkstationId = ((CertificateObject)source).WorkstationId;
            Subject = ((CertificateObject)source).Subject;
            HasPrivateKey = ((CertificateObject)source).HasPrivateKey;
            UserName = ((CertificateObject)source).UserName;
            FileName = ((CertificateObject)source).FileName;
            Issuer = ((CertificateObject)source).Issuer;
            CryptographyTypeId = ((CertificateObject)source).CryptographyTypeId;
            // Kept last because its setter overwrites the Subject, SerialNumber and Issuer copied
            // above with values parsed from the body. With a null or empty body it clears Subject
            // and SerialNumber to null, while Issuer keeps the copied value.
            CertBody = ((CertificateObject)source).CertBody;
        }
        /// <summary>
        /// Returns this when already wrapped. Otherwise it returns a new CertificateObject holding
        /// the copied parameters and flagged through m_Wrapped, so calling Wrap on that result
        /// returns it unchanged.
        /// </summary>
        public override TokenObject Wrap()
        {
            if (m_Wrapped)
                return this;
            var newInstance = new CertificateObject();
            newInstance.CopyParameters(this);
            newInstance.m_Wrapped = true;
            return newInstance;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Resets five parsed fields first, so a null, empty or unparseable body never leaves
        /// values from an earlier body behind. Issuer is not part of that reset.
        /// </summary>
        protected void UpdateCertificateBodyProperties()
        {
            Subject = null;
            SerialNumber = null;
            Thumbprint = null;
            IssuedOn = null;
            ExpiredOn = null;
            if (CertBody == null || CertBody.Length == 0)
                return;
            try
            {
                // The X509Certificate2 constructor throws on bytes it cannot read; the empty catch
                // then leaves the cleared fields null.
                var tmp = new X509Certificate2(CertBody);
                Subject = tmp.Subject;
                SerialNumber = tmp.SerialNumber;
                Thumbprint = tmp.Thumbprint;
                // NotBefore and NotAfter come back in local time, so both are converted to UTC
                // before storing.
                IssuedOn = tmp.NotBefore.ToUniversalTime();
                ExpiredOn = tmp.NotAfter.ToUniversalTime();
                Issuer = tmp.Issuer;
            }
            catch (Exception) { }
        }
        #endregion
        #region Derived from TokenObject
        /// <summary>
        /// Summary information for Certificate. From certificate extract friendly name, or first part of the subject (CN, E-mail)
        /// </summary>
        public override string DisplayName
        {
            // Parses the body on every read and returns the first non-empty value among
            // FriendlyName, the first comma-separated part of the subject name with every "CN="
            // and "E=" removed, and the full Subject. For example, the subject name "CN=Server01,
            // O=Org" with no friendly name yields "Server01".
            get
            {
                try
                {
                    if (CertBody != null && CertBody.Length != 0)
                    {
                        var tmp = new X509Certificate2(CertBody);
                        var friendlyName = tmp.FriendlyName;

                        if (string.IsNullOrEmpty(friendlyName) && tmp.SubjectName != null)
                        {
                            if ((!string.IsNullOrEmpty(tmp.SubjectName.Name)) && (tmp.SubjectName.Name.Length > 0) &&
                                tmp.SubjectName.Name.Split(',').Length >= 1)
                            {
                                friendlyName =
                                    tmp.SubjectName.Name.Split(',')[0].Replace("CN=", "").Replace("E=", "");
                            }
                            else
                            {
                                // Reached only when the name is null or empty, so the Subject
                                // fallback below decides the result.
                                friendlyName = tmp.SubjectName.Name;
                            }
                        }


                        // if friendlyName is empty, take the certificate subject
                        if (string.IsNullOrEmpty(friendlyName))
                        {
                            friendlyName = tmp.Subject;
                        }

                        return friendlyName;
                    }
                    else
                    {
                        // A null or empty body returns the localized no-data message without
                        // parsing.
                        return Messages.I_EAP_COMMON_DATA_OBJECT_NO_DATA;
                    }
                }
                catch (Exception exception)
                {
                    // Parse failures become display text, so this getter does not throw on bad
                    // bytes.
                    return "Unable to display: " + exception.Message;
                }
            }
            // Assignments are ignored; the getter always computes the value from CertBody.
            set
            {
            }
        }
        #endregion
        #region Properties & Functions

        /// <summary>
        /// Typed view over KeySpecMask. Both directions are plain casts, so any int in the mask
        /// round-trips unchanged, including values with no named member.
        /// </summary>
        public KeySpecs KeySpec
        {
            get { return (KeySpecs)KeySpecMask; }
            set
            {
                KeySpecMask = (int)value;
            }
        }

        /// <summary>
        /// Indicates if the certificate and associated private key are exportable.
        /// </summary>
        public bool IsExportable
        {
            // Only the Exportable state counts; every other state gives false.
            get { return ExportableState == CertificateObjectExportableState.Exportable; }
        }

        /// <summary>
        /// Exportable state of the certificate
        /// </summary>
        public CertificateObjectExportableState ExportableState { get; set; }

        /// <summary>
        /// Return informational ToString representation of certificate
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Unlike DisplayName, there is no try/catch here, so a body that X509Certificate2
            // cannot parse makes ToString throw.
            if (CertBody != null && CertBody.Length != 0)
            {
                var tmp = new X509Certificate2(CertBody);
                return tmp.GetInfo();
            }
            else
            {
                return Messages.I_EAP_COMMON_DATA_OBJECT_NO_CERTIFICATE;
            }
        }
        #endregion
    }

    /// <summary>
    /// Certificate Search Parameter
    /// </summary>
    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class CertificateObjectSearchParameter : BaseSearchParam
    {
        public CertificateObjectStore? Store { get; set; }
        public string UserName { get; set; }

        public CertificateObjectSearchParameter()
        {
        }

        /// <summary>
        /// Sets only FilterParameter; Store and UserName stay null.
        /// </summary>
        public CertificateObjectSearchParameter(FilterParameter[] filterParameter)
        {
            FilterParameter = filterParameter;
        }

        /// <summary>
        /// Adds Store and UserName to the base comparison. UserName uses ordinal string equality,
        /// and two nulls count as equal.
        /// </summary>
        protected bool Equals(CertificateObjectSearchParameter other)
        {
            return base.Equals(other) && Store == other.Store && string.Equals(UserName, other.UserName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a derived search parameter never equals a
            // plain one, even when all fields match.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((CertificateObjectSearchParameter) obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap on overflow instead of throwing. A null
            // Store or UserName contributes 0, matching the null cases that Equals treats as
            // equal.
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode*397) ^ Store.GetHashCode();
                hashCode = (hashCode*397) ^ (UserName != null ? UserName.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
