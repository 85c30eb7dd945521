using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.JAS;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MelmeLin.Admin.Interfaces.JAS
{
    /// <summary>
    /// OTP counter structure.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "OtpCounter", Namespace = "http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public class OtpCounter : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        [OptionalField]
        private string AlgorithmField;

        [OptionalField]
        private long CounterInitialValueField;

        [OptionalField]
        private string DescriptionField;

        [OptionalField]
        private string ExternalIdField;

        [OptionalField]
        private byte[] IVField;

        [OptionalField]
        private OtpCounterPreferences PreferencesField;

        [OptionalField]
        private string PrefixField;

        [OptionalField]
        private int SlotIdField;

        /// <summary>
        /// OTP token owning this counter.
        /// </summary>
        [XmlIgnore]
        public BaseToken Token { get; set; }

        [XmlIgnore]
        public OtpAlgorithmType AlgorithmType
        {
            get
            {
                return GetAlgorithmType(this.Algorithm);
            }
        }

        /// <summary>
        /// Determines the OtpAlgorithmType for the given algorithm code.
        /// </summary>
        public static OtpAlgorithmType GetAlgorithmType(string algorithmCode)
        {
            if (algorithmCode == "HOTP_SHA1_6" ||
                algorithmCode == "HOTP_SHA256_6" ||
                algorithmCode == "HOTP_SHA256_7" ||
                algorithmCode == "HOTP_SHA256_8")
            {
                return OtpAlgorithmType.HOTP;
            }
            else if (algorithmCode == "TOTP_SHA1_6" ||
                    algorithmCode == "TOTP_SHA1_7" ||
                    algorithmCode == "TOTP_SHA1_8" ||
                    algorithmCode == "TOTP_SHA256_6" ||
                    algorithmCode == "TOTP_SHA256_7" ||
                    algorithmCode == "TOTP_SHA256_8" ||
                    algorithmCode == "TOTP_SHA512_6" ||
                    algorithmCode == "TOTP_SHA512_7" ||
                    algorithmCode == "TOTP_SHA512_8")
            {
                return OtpAlgorithmType.TOTP;
            }

            throw new Exception("E_EAP_OTP_ALGORITHM_TYPE_NOT_FOUND");
        }

        public static OtpCounter FromEntity(OtpToken token, OtpCounterEntity counterEntity)
        {
            return new OtpCounter
                {
                    ExternalId = counterEntity.ExternalId,
                    SlotId = counterEntity.SlotId,
                    Description = counterEntity.Description,
                    Algorithm = counterEntity.Algorithm,
                    CounterInitialValue = counterEntity.CounterInitialValue,
                    Preferences = OtpCounterPreferences.FromEntity(counterEntity.OtpCounterPreferences),
                    Token = token,
                };
        }

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMember]
        public string Algorithm
        {
            get
            {
                return this.AlgorithmField;
            }
            set
            {
                if ((object.ReferenceEquals(this.AlgorithmField, value) != true))
                {
                    this.AlgorithmField = value;
                    this.RaisePropertyChanged("Algorithm");
                }
            }
        }

        [DataMember]
        public long CounterInitialValue
        {
            get
            {
                return this.CounterInitialValueField;
            }
            set
            {
                if ((this.CounterInitialValueField.Equals(value) != true))
                {
                    this.CounterInitialValueField = value;
                    this.RaisePropertyChanged("CounterInitialValue");
                }
            }
        }

        [DataMember]
        public string Description
        {
            get
            {
                return this.DescriptionField;
            }
            set
            {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true))
                {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }

        [DataMember]
        public string ExternalId
        {
            get
            {
                return this.ExternalIdField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ExternalIdField, value) != true))
                {
                    this.ExternalIdField = value;
                    this.RaisePropertyChanged("ExternalId");
                }
            }
        }

        [DataMember]
        public byte[] IV
        {
            get
            {
                return this.IVField;
            }
            set
            {
                if ((object.ReferenceEquals(this.IVField, value) != true))
                {
                    this.IVField = value;
                    this.RaisePropertyChanged("IV");
                }
            }
        }

        [DataMember]
        public OtpCounterPreferences Preferences
        {
            get
            {
                return this.PreferencesField;
            }
            set
            {
                if ((object.ReferenceEquals(this.PreferencesField, value) != true))
                {
                    this.PreferencesField = value;
                    this.RaisePropertyChanged("Preferences");
                }
            }
        }

        [DataMember]
        public string Prefix
        {
            get
            {
                return this.PrefixField;
            }
            set
            {
                if ((object.ReferenceEquals(this.PrefixField, value) != true))
                {
                    this.PrefixField = value;
                    this.RaisePropertyChanged("Prefix");
                }
            }
        }

        [DataMember]
        public int SlotId
        {
            get
            {
                return this.SlotIdField;
            }
            set
            {
                if ((this.SlotIdField.Equals(value) != true))
                {
                    this.SlotIdField = value;
                    this.RaisePropertyChanged("SlotId");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
