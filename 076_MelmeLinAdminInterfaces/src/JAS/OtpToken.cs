using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Localization;
using SYRERIX.Common.Net35Extensions;

namespace MelmeLin.Admin.Interfaces.JAS
{
    /// <summary>
    /// Token to be managed by the Security Server.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "OtpToken", Namespace = "http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public class OtpToken : BaseToken
    {
        private const string DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Algorithm type delimiter.
        /// </summary>
        public const string ALGORITHM_TYPES_DELIMITER = ", ";

        /// <summary>
        /// Token type friendly name.
        /// </summary>
        public const string OTP_TOKEN_FEATURE_NAME = "OtpToken";

        public const string EMS_ENROLL_SOFTWARE_OTP = "EMS_ENROLL_SOFTWARE_OTP";
        public const string EMS_ENROLL_HARDWARE_OTP = "EMS_ENROLL_HARDWARE_OTP";
        public const string EMS_ENROLL_MESSAGING = "EMS_ENROLL_MESSAGING";

        [OptionalField]
        private System.Exception ImportExceptionField;

        [OptionalField]
        private System.Nullable<System.DateTime> ManufactureDateField;

        [OptionalField]
        private int MaxFailCounterValueField;

        [OptionalField]
        private int RemainingFailCounterValueField;

        [OptionalField]
        private string SerialNumberField;

        [OptionalField]
        private string TokenModelField;

        [XmlIgnore]
        public string AlgorithmTypes
        {
            get
            {
                if (this.OtpCounters == null)
                {
                    return String.Empty;
                }
                else
                {
                    return String.Join(ALGORITHM_TYPES_DELIMITER, this.OtpCounters.Select(c => LocalizedEnumConverter.ConvertToString(c.AlgorithmType)));
                }
            }
        }

        [XmlAttribute("ManufactureDate")]
        public string ManufactureDateString
        {
            get
            {
                if (!this.ManufactureDate.HasValue)
                {
                    return null;
                }
                else
                {
                    return ManufactureDate.Value.ToString(DATETIME_FORMAT, CultureInfo.InvariantCulture);
                }
            }
            set
            {
                this.ManufactureDate = String.IsNullOrEmpty(value) ? (DateTime?)null : DateTime.ParseExact(value, DATETIME_FORMAT, CultureInfo.InvariantCulture);
            }
        }

        public static OtpToken FromEntity(OtpTokenEntity tokenEntity)
        {
            var result = new OtpToken
                {
                    ExternalId = tokenEntity.ExternalId,
                    SerialNumber = tokenEntity.SerialNumber,
                    TokenModel = tokenEntity.TokenModel,
                    ManufactureDate = tokenEntity.ManufactureDate,

                    UserDomain = tokenEntity.UserDomain,
                    UserName = tokenEntity.UserName,
                    UserEmail = tokenEntity.UserEmail,

                    Enabled = tokenEntity.Enabled,
                    DisableReason = (TokenDisableReason?) tokenEntity.DisableReason,

                    FQDN = tokenEntity.FQDN,
                    UPN = tokenEntity.UPN,

                    CreatedDate=tokenEntity.CreatedDate,
                    ModifiedDate=tokenEntity.ModifiedDate
                };

            result.OtpCounters = tokenEntity.OtpCounters.Select(ce => OtpCounter.FromEntity(result, ce)).ToArray();

            return result;
        }

        [DataMember]
        public System.Exception ImportException
        {
            get
            {
                return this.ImportExceptionField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ImportExceptionField, value) == false))
                {
                    this.ImportExceptionField = value;
                    this.RaisePropertyChanged("ImportException");
                }
            }
        }

        [DataMember]
        public System.Nullable<System.DateTime> ManufactureDate
        {
            get
            {
                return this.ManufactureDateField;
            }
            set
            {
                if ((this.ManufactureDateField.Equals(value) != true))
                {
                    this.ManufactureDateField = value;
                    this.RaisePropertyChanged("ManufactureDate");
                }
            }
        }

        [DataMember]
        public int MaxFailCounterValue
        {
            get
            {
                return this.MaxFailCounterValueField;
            }
            set
            {
                if ((this.MaxFailCounterValueField.Equals(value) != true))
                {
                    this.MaxFailCounterValueField = value;
                    this.RaisePropertyChanged("MaxFailCounterValue");
                }
            }
        }

        [DataMember]
        public int RemainingFailCounterValue
        {
            get
            {
                return this.RemainingFailCounterValueField;
            }
            set
            {
                if ((this.RemainingFailCounterValueField.Equals(value) != true))
                {
                    this.RemainingFailCounterValueField = value;
                    this.RaisePropertyChanged("RemainingFailCounterValue");
                }
            }
        }

        [DataMember]
        public string SerialNumber
        {
            get
            {
                return this.SerialNumberField;
            }
            set
            {
                if ((object.ReferenceEquals(this.SerialNumberField, value) == false))
                {
                    this.SerialNumberField = value;
                    this.RaisePropertyChanged("SerialNumber");
                }
            }
        }

        [DataMember]
        public string TokenModel
        {
            get
            {
                return this.TokenModelField;
            }
            set
            {
                if ((object.ReferenceEquals(this.TokenModelField, value) == false))
                {
                    this.TokenModelField = value;
                    this.RaisePropertyChanged("TokenModel");
                }
            }
        }
    }
}
