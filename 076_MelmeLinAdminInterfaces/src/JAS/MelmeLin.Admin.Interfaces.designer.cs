namespace MelmeLin.Admin.Interfaces.JAS {
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System;
    
    
    /// <summary>
    /// A Base Token is the parent entity of any security token stored in the system.
    /// It holds all the generic and shared attributes of this entity.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="BaseToken", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MessagingToken))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(U2fToken))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(OtpToken))]
    public class BaseToken : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime CreatedDateField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<TokenDisableReason> DisableReasonField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnabledField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExternalIdField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FQDNField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ModifiedDateField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private OtpCounter[] OtpCountersField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PinField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private TokenType TypeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UPNField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserDomainField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserEmailField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserNameField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreatedDate {
            get {
                return this.CreatedDateField;
            }
            set {
                if ((this.CreatedDateField.Equals(value) != true)) {
                    this.CreatedDateField = value;
                    this.RaisePropertyChanged("CreatedDate");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<TokenDisableReason> DisableReason {
            get {
                return this.DisableReasonField;
            }
            set {
                if ((this.DisableReasonField.Equals(value) != true)) {
                    this.DisableReasonField = value;
                    this.RaisePropertyChanged("DisableReason");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                if ((this.EnabledField.Equals(value) != true)) {
                    this.EnabledField = value;
                    this.RaisePropertyChanged("Enabled");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ExternalId {
            get {
                return this.ExternalIdField;
            }
            set {
                if ((object.ReferenceEquals(this.ExternalIdField, value) != true)) {
                    this.ExternalIdField = value;
                    this.RaisePropertyChanged("ExternalId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FQDN {
            get {
                return this.FQDNField;
            }
            set {
                if ((object.ReferenceEquals(this.FQDNField, value) != true)) {
                    this.FQDNField = value;
                    this.RaisePropertyChanged("FQDN");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ModifiedDate {
            get {
                return this.ModifiedDateField;
            }
            set {
                if ((this.ModifiedDateField.Equals(value) != true)) {
                    this.ModifiedDateField = value;
                    this.RaisePropertyChanged("ModifiedDate");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public OtpCounter[] OtpCounters {
            get {
                return this.OtpCountersField;
            }
            set {
                if ((object.ReferenceEquals(this.OtpCountersField, value) != true)) {
                    this.OtpCountersField = value;
                    this.RaisePropertyChanged("OtpCounters");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Pin {
            get {
                return this.PinField;
            }
            set {
                if ((object.ReferenceEquals(this.PinField, value) != true)) {
                    this.PinField = value;
                    this.RaisePropertyChanged("Pin");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TokenType Type {
            get {
                return this.TypeField;
            }
            set {
                if ((this.TypeField.Equals(value) != true)) {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string UPN {
            get {
                return this.UPNField;
            }
            set {
                if ((object.ReferenceEquals(this.UPNField, value) != true)) {
                    this.UPNField = value;
                    this.RaisePropertyChanged("UPN");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string UserDomain {
            get {
                return this.UserDomainField;
            }
            set {
                if ((object.ReferenceEquals(this.UserDomainField, value) != true)) {
                    this.UserDomainField = value;
                    this.RaisePropertyChanged("UserDomain");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string UserEmail {
            get {
                return this.UserEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.UserEmailField, value) != true)) {
                    this.UserEmailField = value;
                    this.RaisePropertyChanged("UserEmail");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string UserName {
            get {
                return this.UserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.UserNameField, value) != true)) {
                    this.UserNameField = value;
                    this.RaisePropertyChanged("UserName");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// A MessagingToken is a security token which delivers its OTP challenge via messaging (e.g SMS) to the assigned user.
    /// It holds the specific attributes of a messaging token which are not shared with the other security token types.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="MessagingToken", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public class MessagingToken : BaseToken {
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AlgorithmField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private long CounterInitialValueField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] IVField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] PhoneNumbersField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private MessagingTokenPreferences PreferencesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SystemIdField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Algorithm {
            get {
                return this.AlgorithmField;
            }
            set {
                if ((object.ReferenceEquals(this.AlgorithmField, value) != true)) {
                    this.AlgorithmField = value;
                    this.RaisePropertyChanged("Algorithm");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long CounterInitialValue {
            get {
                return this.CounterInitialValueField;
            }
            set {
                if ((this.CounterInitialValueField.Equals(value) != true)) {
                    this.CounterInitialValueField = value;
                    this.RaisePropertyChanged("CounterInitialValue");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] IV {
            get {
                return this.IVField;
            }
            set {
                if ((object.ReferenceEquals(this.IVField, value) != true)) {
                    this.IVField = value;
                    this.RaisePropertyChanged("IV");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string[] PhoneNumbers {
            get {
                return this.PhoneNumbersField;
            }
            set {
                if ((object.ReferenceEquals(this.PhoneNumbersField, value) != true)) {
                    this.PhoneNumbersField = value;
                    this.RaisePropertyChanged("PhoneNumbers");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public MessagingTokenPreferences Preferences {
            get {
                return this.PreferencesField;
            }
            set {
                if ((object.ReferenceEquals(this.PreferencesField, value) != true)) {
                    this.PreferencesField = value;
                    this.RaisePropertyChanged("Preferences");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string SystemId {
            get {
                return this.SystemIdField;
            }
            set {
                if ((object.ReferenceEquals(this.SystemIdField, value) != true)) {
                    this.SystemIdField = value;
                    this.RaisePropertyChanged("SystemId");
                }
            }
        }
    }
    
    /// <summary>
    /// A U2fToken is a security token which uses the FIDO-U2F protocol for authentication.
    /// It holds the specific attributes of a U2F token which are not shared with the other security token types.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="U2fToken", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public class U2fToken : BaseToken {
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AppIdField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] AttestationCertificateField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CounterExternalIdField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CounterIndexField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private long CounterValueField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] KeyHandleField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private U2fTokenPreferences PreferencesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] PublicKeyField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string AppId {
            get {
                return this.AppIdField;
            }
            set {
                if ((object.ReferenceEquals(this.AppIdField, value) != true)) {
                    this.AppIdField = value;
                    this.RaisePropertyChanged("AppId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] AttestationCertificate {
            get {
                return this.AttestationCertificateField;
            }
            set {
                if ((object.ReferenceEquals(this.AttestationCertificateField, value) != true)) {
                    this.AttestationCertificateField = value;
                    this.RaisePropertyChanged("AttestationCertificate");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CounterExternalId {
            get {
                return this.CounterExternalIdField;
            }
            set {
                if ((object.ReferenceEquals(this.CounterExternalIdField, value) != true)) {
                    this.CounterExternalIdField = value;
                    this.RaisePropertyChanged("CounterExternalId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CounterIndex {
            get {
                return this.CounterIndexField;
            }
            set {
                if ((this.CounterIndexField.Equals(value) != true)) {
                    this.CounterIndexField = value;
                    this.RaisePropertyChanged("CounterIndex");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long CounterValue {
            get {
                return this.CounterValueField;
            }
            set {
                if ((this.CounterValueField.Equals(value) != true)) {
                    this.CounterValueField = value;
                    this.RaisePropertyChanged("CounterValue");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] KeyHandle {
            get {
                return this.KeyHandleField;
            }
            set {
                if ((object.ReferenceEquals(this.KeyHandleField, value) != true)) {
                    this.KeyHandleField = value;
                    this.RaisePropertyChanged("KeyHandle");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public U2fTokenPreferences Preferences {
            get {
                return this.PreferencesField;
            }
            set {
                if ((object.ReferenceEquals(this.PreferencesField, value) != true)) {
                    this.PreferencesField = value;
                    this.RaisePropertyChanged("Preferences");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] PublicKey {
            get {
                return this.PublicKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.PublicKeyField, value) != true)) {
                    this.PublicKeyField = value;
                    this.RaisePropertyChanged("PublicKey");
                }
            }
        }
    }
    
    /// <summary>
    /// A configuration entity. Holds attributes that are related to the MessagingToken entity.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="MessagingTokenPreferences", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public class MessagingTokenPreferences : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private AuthenticationMode AuthenticationModeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RetryCountField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RetryDelayMsecField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TtlSecField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AuthenticationMode AuthenticationMode {
            get {
                return this.AuthenticationModeField;
            }
            set {
                if ((this.AuthenticationModeField.Equals(value) != true)) {
                    this.AuthenticationModeField = value;
                    this.RaisePropertyChanged("AuthenticationMode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RetryCount {
            get {
                return this.RetryCountField;
            }
            set {
                if ((this.RetryCountField.Equals(value) != true)) {
                    this.RetryCountField = value;
                    this.RaisePropertyChanged("RetryCount");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RetryDelayMsec {
            get {
                return this.RetryDelayMsecField;
            }
            set {
                if ((this.RetryDelayMsecField.Equals(value) != true)) {
                    this.RetryDelayMsecField = value;
                    this.RaisePropertyChanged("RetryDelayMsec");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int TtlSec {
            get {
                return this.TtlSecField;
            }
            set {
                if ((this.TtlSecField.Equals(value) != true)) {
                    this.TtlSecField = value;
                    this.RaisePropertyChanged("TtlSec");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// A configuration entity. Holds attributes that are related to the U2fToken entity.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="U2fTokenPreferences", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public class U2fTokenPreferences : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AuthenticationTimeoutMsecField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MaxConcurrentAuthenticationsField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AuthenticationTimeoutMsec {
            get {
                return this.AuthenticationTimeoutMsecField;
            }
            set {
                if ((this.AuthenticationTimeoutMsecField.Equals(value) != true)) {
                    this.AuthenticationTimeoutMsecField = value;
                    this.RaisePropertyChanged("AuthenticationTimeoutMsec");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxConcurrentAuthentications {
            get {
                return this.MaxConcurrentAuthenticationsField;
            }
            set {
                if ((this.MaxConcurrentAuthenticationsField.Equals(value) != true)) {
                    this.MaxConcurrentAuthenticationsField = value;
                    this.RaisePropertyChanged("MaxConcurrentAuthentications");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// The base type of a search entity. SearchParams are encapsulating the search criteria (filter and string) for entities such as tokens and users.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="BaseSearchParam", Namespace="http://schemas.datacontract.org/2004/07/SYRERIX.Common.LINQ")]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MessagingTokenSearchParam))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(U2fTokenSearchParam))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(OtpTokenSearchParam))]
    public class BaseSearchParam : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private FilterParameter[] FilterParameterField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchStringField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] VisibleColumnsField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public FilterParameter[] FilterParameter {
            get {
                return this.FilterParameterField;
            }
            set {
                if ((object.ReferenceEquals(this.FilterParameterField, value) != true)) {
                    this.FilterParameterField = value;
                    this.RaisePropertyChanged("FilterParameter");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string SearchString {
            get {
                return this.SearchStringField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchStringField, value) != true)) {
                    this.SearchStringField = value;
                    this.RaisePropertyChanged("SearchString");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string[] VisibleColumns {
            get {
                return this.VisibleColumnsField;
            }
            set {
                if ((object.ReferenceEquals(this.VisibleColumnsField, value) != true)) {
                    this.VisibleColumnsField = value;
                    this.RaisePropertyChanged("VisibleColumns");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Encapsulates the filter criteria for search in message token entities.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="MessagingTokenSearchParam", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public class MessagingTokenSearchParam : BaseSearchParam {
    }
    
    /// <summary>
    /// Encapsulates the filter criteria for search in U2F token entities.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="U2fTokenSearchParam", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public class U2fTokenSearchParam : BaseSearchParam {
    }
    
    /// <summary>
    /// Encapsulates the filter criteria for search in OTP token entities.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="OtpTokenSearchParam", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public class OtpTokenSearchParam : BaseSearchParam {
    }
    
    /// <summary>
    /// Holds a single parameter info for a property filter.
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="FilterParameter", Namespace="http://schemas.datacontract.org/2004/07/SYRERIX.Common.LINQ")]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(RangeFilterParameter))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(EqualFilterParameter))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(ContainFilterParameter))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(string[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(object[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(SYRERIX.Common.Net35Extensions.ServiceExceptionDetail))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Exception))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(OtpToken))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(BaseToken))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(TokenDisableReason))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(OtpCounter[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(OtpCounter))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(OtpCounterPreferences))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(AuthenticationMode))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(TokenType))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MessagingToken))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MessagingTokenPreferences))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(U2fToken))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(U2fTokenPreferences))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(OtpTokenSearchParam))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(OtpToken[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MessagingTokenSearchParam))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MessagingToken[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(U2fTokenSearchParam))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(U2fToken[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(OtpAlgorithmInfo[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(OtpAlgorithmInfo))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(BaseSearchParam))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(FilterParameter[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(SortParameter))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MessagingTokenSettings))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(U2fSettings))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(TFLSettings))]
    public class FilterParameter : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PredicateField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PropertyNameField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private object[] ValuesField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Predicate {
            get {
                return this.PredicateField;
            }
            set {
                if ((object.ReferenceEquals(this.PredicateField, value) != true)) {
                    this.PredicateField = value;
                    this.RaisePropertyChanged("Predicate");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PropertyName {
            get {
                return this.PropertyNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PropertyNameField, value) != true)) {
                    this.PropertyNameField = value;
                    this.RaisePropertyChanged("PropertyName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public object[] Values {
            get {
                return this.ValuesField;
            }
            set {
                if ((object.ReferenceEquals(this.ValuesField, value) != true)) {
                    this.ValuesField = value;
                    this.RaisePropertyChanged("Values");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
