/*
 * Defines the data contracts exchanged with an administration service for OTP, messaging and U2f
 * tokens, and a client proxy that forwards calls to it. Each contract property keeps its value in
 * a private field. Its setter stores a new value and raises PropertyChanged only when the value
 * differs: by reference for objects and strings, by Equals for value types. Classes deriving
 * straight from object also keep undeclared incoming members in ExtensionData.
 * AdministrationServiceClient is built from an endpoint configuration name or a binding and
 * address. Each of its methods then passes its arguments through ClientBase's Channel and returns
 * the reply.
 */
namespace MelmeLin.Admin.Interfaces.JAS {
    /// <summary>
    /// RangeFilterParameter
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="RangeFilterParameter", Namespace="http://schemas.datacontract.org/2004/07/SYRERIX.Common.LINQ")]
    [global::System.SerializableAttribute()]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(string[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(object[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(SYRERIX.Common.Net35Extensions.ServiceExceptionDetail))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Exception))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.OtpToken))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.BaseToken))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.TokenDisableReason))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.OtpCounter[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.OtpCounter))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.OtpCounterPreferences))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.AuthenticationMode))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.TokenType))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.MessagingToken))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.MessagingTokenPreferences))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.U2fToken))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.U2fTokenPreferences))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.OtpTokenSearchParam))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.OtpToken[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.MessagingTokenSearchParam))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.MessagingToken[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.U2fTokenSearchParam))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.U2fToken[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.OtpAlgorithmInfo[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.OtpAlgorithmInfo))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.BaseSearchParam))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.FilterParameter[]))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.FilterParameter))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.EqualFilterParameter))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.ContainFilterParameter))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.SortParameter))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.MessagingTokenSettings))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.U2fSettings))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MelmeLin.Admin.Interfaces.JAS.TFLSettings))]
    public class RangeFilterParameter : MelmeLin.Admin.Interfaces.JAS.FilterParameter {
        
        /// <summary>
        /// Both bounds are typed object, so a value of any type can be placed here. The KnownType
        /// list on this class names the runtime types, such as string[] and object[], that the data
        /// contract serializer can recognise in these untyped members. OptionalField lets a
        /// formatter stream that lacks the field still deserialize, leaving it null.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private object _greaterOrEqualField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private object _lessField;
        
        /// <summary>
        /// DataMember has no Name, so the wire name is the property name, leading underscore
        /// included. Renaming the property changes the contract. This class declares no
        /// RaisePropertyChanged, so the call resolves to the one inherited from FilterParameter.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public object _greaterOrEqual {
            get {
                return this._greaterOrEqualField;
            }
            set {
                // Because the bound is object, a value type is boxed on each assignment. Setting
                // the bound to 5 twice produces two separate boxes, so ReferenceEquals is false
                // both times and both assignments store the value and raise the event.
                if ((object.ReferenceEquals(this._greaterOrEqualField, value) != true)) {
                    this._greaterOrEqualField = value;
                    this.RaisePropertyChanged("_greaterOrEqual");
                }
            }
        }
        
        /// <summary>
        /// _less follows the same storage and change rules as _greaterOrEqual. The two bounds are
        /// set independently, and this class does not compare them with each other.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public object _less {
            get {
                return this._lessField;
            }
            set {
                if ((object.ReferenceEquals(this._lessField, value) != true)) {
                    this._lessField = value;
                    this.RaisePropertyChanged("_less");
                }
            }
        }
    }
    
    /// <summary>
    /// EqualFilterParameter
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="EqualFilterParameter", Namespace="http://schemas.datacontract.org/2004/07/SYRERIX.Common.LINQ")]
    [global::System.SerializableAttribute()]
    public class EqualFilterParameter : MelmeLin.Admin.Interfaces.JAS.FilterParameter {
    }
    
    /// <summary>
    /// ContainFilterParameter
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ContainFilterParameter", Namespace="http://schemas.datacontract.org/2004/07/SYRERIX.Common.LINQ")]
    [global::System.SerializableAttribute()]
    public class ContainFilterParameter : MelmeLin.Admin.Interfaces.JAS.FilterParameter {
    }
    
    /// <summary>
    /// OtpAlgorithmInfo
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="OtpAlgorithmInfo", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common")]
    [global::System.SerializableAttribute()]
    public class OtpAlgorithmInfo : object, global::System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// NonSerialized keeps this field out of binary and SOAP formatter output. The data
        /// contract serializer fills it, through ExtensionData, with any incoming members this
        /// class does not declare, and writes them back when the object is sent again. Without it,
        /// those members would be dropped on a round trip.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Each backing field carries OptionalField, so a formatter stream written without it still
        /// deserializes. A missing string stays null, a missing int 0 and a missing bool false.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeField;
        
        /// <summary>
        /// Digits is a plain int, so an absent value reads as 0. A reader cannot tell a missing
        /// value from a real 0.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DigitsField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DisplayNameField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HmacField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SupportedByGAField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SupportedForMessagingField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TypeField;
        
        /// <summary>
        /// Browsable(false) hides this member from property grids. It has no DataMember attribute,
        /// so it is not a member on the wire itself; it only holds what the serializer found but
        /// could not map.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// String setters compare references, not text. If Code holds a string "A" and a different
        /// string instance that also reads "A" is assigned, the field is replaced and
        /// PropertyChanged("Code") fires. Assigning the same instance does nothing.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Code {
            get {
                return this.CodeField;
            }
            set {
                if ((object.ReferenceEquals(this.CodeField, value) != true)) {
                    this.CodeField = value;
                    this.RaisePropertyChanged("Code");
                }
            }
        }
        
        /// <summary>
        /// Value-type setters use Equals. With Digits at 6, assigning 6 changes nothing and raises
        /// no event; assigning 8 stores 8 and raises PropertyChanged("Digits").
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Digits {
            get {
                return this.DigitsField;
            }
            set {
                if ((this.DigitsField.Equals(value) != true)) {
                    this.DigitsField = value;
                    this.RaisePropertyChanged("Digits");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DisplayNameField, value) != true)) {
                    this.DisplayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }
        
        /// <summary>
        /// Hmac is kept as a plain string, and this class does not parse or check it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Hmac {
            get {
                return this.HmacField;
            }
            set {
                if ((object.ReferenceEquals(this.HmacField, value) != true)) {
                    this.HmacField = value;
                    this.RaisePropertyChanged("Hmac");
                }
            }
        }
        
        /// <summary>
        /// Both bool flags start false, both on a locally built instance and on a received one that
        /// omits them.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SupportedByGA {
            get {
                return this.SupportedByGAField;
            }
            set {
                if ((this.SupportedByGAField.Equals(value) != true)) {
                    this.SupportedByGAField = value;
                    this.RaisePropertyChanged("SupportedByGA");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool SupportedForMessaging {
            get {
                return this.SupportedForMessagingField;
            }
            set {
                if ((this.SupportedForMessagingField.Equals(value) != true)) {
                    this.SupportedForMessagingField = value;
                    this.RaisePropertyChanged("SupportedForMessaging");
                }
            }
        }
        
        /// <summary>
        /// Type is a string like Code, with the same by-reference change check. Any comparison with
        /// known values happens in the code that reads it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                if ((object.ReferenceEquals(this.TypeField, value) != true)) {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
        
        /// <summary>
        /// Setters raise this event only after the field holds the new value, so a handler that
        /// reads the property back sees the updated value.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// The handler is copied to a local before the null test. An unsubscribe on another thread
        /// between the test and the call therefore cannot make the invoke hit null. With no
        /// subscribers, no event args are created.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// SortParameter
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="SortParameter", Namespace="http://schemas.datacontract.org/2004/07/SYRERIX.Common.LINQ")]
    [global::System.SerializableAttribute()]
    public class SortParameter : object, global::System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Asc defaults to false, so a SortParameter that was never set sends the false case.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AscField;
        
        /// <summary>
        /// PropertyId and PropertyName are separate optional members. Nothing in this class
        /// requires either one or stops both from being set.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PropertyIdField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PropertyNameField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Asc {
            get {
                return this.AscField;
            }
            set {
                if ((this.AscField.Equals(value) != true)) {
                    this.AscField = value;
                    this.RaisePropertyChanged("Asc");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PropertyId {
            get {
                return this.PropertyIdField;
            }
            set {
                // Nullable Equals treats two nulls as equal. Setting null over null raises
                // nothing; setting 3 over null stores 3 and raises PropertyChanged("PropertyId");
                // setting 3 over 3 raises nothing.
                if ((this.PropertyIdField.Equals(value) != true)) {
                    this.PropertyIdField = value;
                    this.RaisePropertyChanged("PropertyId");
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
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// This follows the same handler-copy rule as the other contract classes. Each class has
        /// its own event, so subscribing to one SortParameter hears only that instance.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// MessagingTokenSettings
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="MessagingTokenSettings", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model.Config")]
    [global::System.SerializableAttribute()]
    public class MessagingTokenSettings : object, global::System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// As in OtpAlgorithmInfo, this holds members that a newer service version may send but
        /// this class does not declare, so they are kept when the object is sent back.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AlgorithmField;
        
        /// <summary>
        /// ContextExpiredCheckPeriod is a bare int with no unit in the contract, and it reads 0
        /// when the reply omits it.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ContextExpiredCheckPeriodField;
        
        /// <summary>
        /// MaxPhoneNumbers is only carried here. This class enforces no limit with it, for example
        /// on the phones array passed to SendCustomMessage.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MaxPhoneNumbersField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private MelmeLin.Admin.Interfaces.JAS.MessagingTokenPreferences PreferencesField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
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
        public int ContextExpiredCheckPeriod {
            get {
                return this.ContextExpiredCheckPeriodField;
            }
            set {
                if ((this.ContextExpiredCheckPeriodField.Equals(value) != true)) {
                    this.ContextExpiredCheckPeriodField = value;
                    this.RaisePropertyChanged("ContextExpiredCheckPeriod");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxPhoneNumbers {
            get {
                return this.MaxPhoneNumbersField;
            }
            set {
                if ((this.MaxPhoneNumbersField.Equals(value) != true)) {
                    this.MaxPhoneNumbersField = value;
                    this.RaisePropertyChanged("MaxPhoneNumbers");
                }
            }
        }
        
        /// <summary>
        /// Preferences is compared by reference. Changing values inside the existing
        /// MessagingTokenPreferences object raises no event on this settings object; only assigning
        /// a different instance does.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public MelmeLin.Admin.Interfaces.JAS.MessagingTokenPreferences Preferences {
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
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// U2fSettings
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="U2fSettings", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model.Config")]
    [global::System.SerializableAttribute()]
    public class U2fSettings : object, global::System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private MelmeLin.Admin.Interfaces.JAS.U2fTokenPreferences PreferencesField;
        
        /// <summary>
        /// RegistrationTimeoutMsec is an int that defaults to 0 when absent. The name suffix is the
        /// only unit hint in this class.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RegistrationTimeoutMsecField;
        
        /// <summary>
        /// The TFLSettings member nests a whole TFLSettings object and can be null when the reply
        /// omits it. Code that reaches into it, for example for RequestTimeoutMsec, must check the
        /// reference first.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private MelmeLin.Admin.Interfaces.JAS.TFLSettings TFLSettingsField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int U2fContextExpiredCheckPeriodField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public MelmeLin.Admin.Interfaces.JAS.U2fTokenPreferences Preferences {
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
        public int RegistrationTimeoutMsec {
            get {
                return this.RegistrationTimeoutMsecField;
            }
            set {
                if ((this.RegistrationTimeoutMsecField.Equals(value) != true)) {
                    this.RegistrationTimeoutMsecField = value;
                    this.RaisePropertyChanged("RegistrationTimeoutMsec");
                }
            }
        }
        
        /// <summary>
        /// Only assigning a different TFLSettings instance raises the event here. Changes made
        /// through the nested object's own setters raise PropertyChanged on that nested object
        /// only.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public MelmeLin.Admin.Interfaces.JAS.TFLSettings TFLSettings {
            get {
                return this.TFLSettingsField;
            }
            set {
                if ((object.ReferenceEquals(this.TFLSettingsField, value) != true)) {
                    this.TFLSettingsField = value;
                    this.RaisePropertyChanged("TFLSettings");
                }
            }
        }
        
        /// <summary>
        /// This period is separate from MessagingTokenSettings.ContextExpiredCheckPeriod, and the
        /// two are not kept in sync by any code here.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int U2fContextExpiredCheckPeriod {
            get {
                return this.U2fContextExpiredCheckPeriodField;
            }
            set {
                if ((this.U2fContextExpiredCheckPeriodField.Equals(value) != true)) {
                    this.U2fContextExpiredCheckPeriodField = value;
                    this.RaisePropertyChanged("U2fContextExpiredCheckPeriod");
                }
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// TFLSettings
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="TFLSettings", Namespace="http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model.Config")]
    [global::System.SerializableAttribute()]
    public class TFLSettings : object, global::System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnableContentTypeValidationField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnableFacetValidationField;
        
        /// <summary>
        /// Like RequestTimeoutMsec, this timeout is an int that reads 0 when absent. No range check
        /// is applied.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PublicSuffixesDownloadTimeoutMsecField;
        
        /// <summary>
        /// PublicSuffixesUrl is stored as a plain string. It is not parsed, validated or fetched by
        /// this class.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PublicSuffixesUrlField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RequestTimeoutMsecField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Both validation flags default to false, both on a fresh instance and when the service
        /// omits them.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableContentTypeValidation {
            get {
                return this.EnableContentTypeValidationField;
            }
            set {
                if ((this.EnableContentTypeValidationField.Equals(value) != true)) {
                    this.EnableContentTypeValidationField = value;
                    this.RaisePropertyChanged("EnableContentTypeValidation");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableFacetValidation {
            get {
                return this.EnableFacetValidationField;
            }
            set {
                if ((this.EnableFacetValidationField.Equals(value) != true)) {
                    this.EnableFacetValidationField = value;
                    this.RaisePropertyChanged("EnableFacetValidation");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PublicSuffixesDownloadTimeoutMsec {
            get {
                return this.PublicSuffixesDownloadTimeoutMsecField;
            }
            set {
                if ((this.PublicSuffixesDownloadTimeoutMsecField.Equals(value) != true)) {
                    this.PublicSuffixesDownloadTimeoutMsecField = value;
                    this.RaisePropertyChanged("PublicSuffixesDownloadTimeoutMsec");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PublicSuffixesUrl {
            get {
                return this.PublicSuffixesUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.PublicSuffixesUrlField, value) != true)) {
                    this.PublicSuffixesUrlField = value;
                    this.RaisePropertyChanged("PublicSuffixesUrl");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RequestTimeoutMsec {
            get {
                return this.RequestTimeoutMsecField;
            }
            set {
                if ((this.RequestTimeoutMsecField.Equals(value) != true)) {
                    this.RequestTimeoutMsecField = value;
                    this.RaisePropertyChanged("RequestTimeoutMsec");
                }
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Provides the client methods for calling the <see cref="T:MelmeLin.Admin.Interfaces.JAS.IAdministrationService" /> service contract.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AdministrationServiceClient : System.ServiceModel.ClientBase<MelmeLin.Admin.Interfaces.JAS.IAdministrationService>, MelmeLin.Admin.Interfaces.JAS.IAdministrationService {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AdministrationServiceClient"/> class.
        /// </summary>
        public AdministrationServiceClient() {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AdministrationServiceClient"/> class.
        /// </summary>
        public AdministrationServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AdministrationServiceClient"/> class.
        /// </summary>
        public AdministrationServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AdministrationServiceClient"/> class.
        /// </summary>
        public AdministrationServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AdministrationServiceClient"/> class.
        /// </summary>
        public AdministrationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Every method of this client hands its arguments to base.Channel, the proxy that
        /// ClientBase creates for IAdministrationService, and returns whatever comes back. It adds
        /// no validation, caching or retry. Service faults and communication errors surface as
        /// exceptions from these calls, and a client whose channel has faulted cannot be reused for
        /// further calls.
        /// </summary>
        public void Ping() {
            base.Channel.Ping();
        }
        
        /// <summary>
        /// The identifier comes back as an unparsed string.
        /// </summary>
        public string GetDatabaseId() {
            return base.Channel.GetDatabaseId();
        }
        
        /// <summary>
        /// Over the channel the returned OtpToken is a new object built from the reply, not the
        /// argument. Callers must use the return value to see what the service stored.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.OtpToken CreateOtpToken(MelmeLin.Admin.Interfaces.JAS.OtpToken token) {
            return base.Channel.CreateOtpToken(token);
        }
        
        public MelmeLin.Admin.Interfaces.JAS.OtpToken UpdateOtpToken(MelmeLin.Admin.Interfaces.JAS.OtpToken token) {
            return base.Channel.UpdateOtpToken(token);
        }
        
        public MelmeLin.Admin.Interfaces.JAS.OtpToken EnableOtpToken(MelmeLin.Admin.Interfaces.JAS.OtpToken token) {
            return base.Channel.EnableOtpToken(token);
        }
        
        /// <summary>
        /// OTP tokens have separate enable and disable calls, and only disabling takes a
        /// TokenDisableReason. The messaging and U2f enable calls instead take a bool for both
        /// directions.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.OtpToken DisableOtpToken(MelmeLin.Admin.Interfaces.JAS.OtpToken token, MelmeLin.Admin.Interfaces.JAS.TokenDisableReason disableReason) {
            return base.Channel.DisableOtpToken(token, disableReason);
        }
        
        /// <summary>
        /// The new PIN is passed as a plain string argument. How it is protected in transit depends
        /// on the binding and endpoint the client was built with.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.OtpToken UpdateOtpPin(MelmeLin.Admin.Interfaces.JAS.OtpToken token, string newOtpPin) {
            return base.Channel.UpdateOtpPin(token, newOtpPin);
        }
        
        /// <summary>
        /// The bool comes straight from the service reply. This method does not remove anything
        /// locally.
        /// </summary>
        public bool DeleteOtpToken(MelmeLin.Admin.Interfaces.JAS.OtpToken token) {
            return base.Channel.DeleteOtpToken(token);
        }
        
        /// <summary>
        /// Lookup is by the token's externalId string. An absent match is reported however the
        /// service replies, since this method adds no handling of its own.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.OtpToken GetOtpToken(string externalId) {
            return base.Channel.GetOtpToken(externalId);
        }
        
        /// <summary>
        /// sortParam, start and size go to the service unchanged. The method returns the array from
        /// the reply and sets totalCount from it, so a caller can compare the page length with the
        /// overall number of matches. totalCount has no reliable value if the call throws.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.OtpToken[] GetOtpTokens(MelmeLin.Admin.Interfaces.JAS.OtpTokenSearchParam searchParam, MelmeLin.Admin.Interfaces.JAS.SortParameter sortParam, int start, int size, out int totalCount) {
            return base.Channel.GetOtpTokens(searchParam, sortParam, start, size, out totalCount);
        }
        
        /// <summary>
        /// Both one-time passwords are forwarded as strings, in the order given. The outcome is the
        /// service's bool result.
        /// </summary>
        public bool SyncOtpTokenCounters(MelmeLin.Admin.Interfaces.JAS.OtpToken token, string otpPassword1, string otpPassword2) {
            return base.Channel.SyncOtpTokenCounters(token, otpPassword1, otpPassword2);
        }
        
        public MelmeLin.Admin.Interfaces.JAS.OtpCounterPreferences GetBaseOtpCounterPreferences() {
            return base.Channel.GetBaseOtpCounterPreferences();
        }
        
        /// <summary>
        /// Each returned OtpAlgorithmInfo lists an algorithm's code, digit count, display name,
        /// Hmac, type and support flags as the service reports them.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.OtpAlgorithmInfo[] GetSupportedOtpAlgorithms() {
            return base.Channel.GetSupportedOtpAlgorithms();
        }
        
        public MelmeLin.Admin.Interfaces.JAS.MessagingToken CreateMessagingToken(MelmeLin.Admin.Interfaces.JAS.MessagingToken token) {
            return base.Channel.CreateMessagingToken(token);
        }
        
        public MelmeLin.Admin.Interfaces.JAS.MessagingToken UpdateMessagingToken(MelmeLin.Admin.Interfaces.JAS.MessagingToken token) {
            return base.Channel.UpdateMessagingToken(token);
        }
        
        /// <summary>
        /// The bool chooses between enabling and disabling, so this one call covers both.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.MessagingToken EnableMessagingToken(MelmeLin.Admin.Interfaces.JAS.MessagingToken token, bool enable) {
            return base.Channel.EnableMessagingToken(token, enable);
        }
        
        /// <summary>
        /// As with UpdateOtpPin, the new PIN travels as a plain string argument, and the returned
        /// token reflects the service's state.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.MessagingToken UpdateMessagingTokenPin(MelmeLin.Admin.Interfaces.JAS.MessagingToken token, string newPin) {
            return base.Channel.UpdateMessagingTokenPin(token, newPin);
        }
        
        public bool DeleteMessagingToken(MelmeLin.Admin.Interfaces.JAS.MessagingToken token) {
            return base.Channel.DeleteMessagingToken(token);
        }
        
        public MelmeLin.Admin.Interfaces.JAS.MessagingToken GetMessagingToken(string externalId) {
            return base.Channel.GetMessagingToken(externalId);
        }
        
        /// <summary>
        /// This uses the same paging shape as GetOtpTokens: the service fills totalCount, and the
        /// array is whatever page it returned for start and size.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.MessagingToken[] GetMessagingTokens(MelmeLin.Admin.Interfaces.JAS.MessagingTokenSearchParam searchParam, MelmeLin.Admin.Interfaces.JAS.SortParameter sortParam, int start, int size, out int totalCount) {
            return base.Channel.GetMessagingTokens(searchParam, sortParam, start, size, out totalCount);
        }
        
        /// <summary>
        /// The result carries the messaging defaults, including MaxPhoneNumbers and the nested
        /// MessagingTokenPreferences.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.MessagingTokenSettings GetMessagingTokenSettings() {
            return base.Channel.GetMessagingTokenSettings();
        }
        
        /// <summary>
        /// phones, systemId and expirationTime reach the service unchanged. Nothing is returned, so
        /// success shows only as the absence of an exception.
        /// </summary>
        public void SendCustomMessage(string[] phones, string systemId, int expirationTime) {
            base.Channel.SendCustomMessage(phones, systemId, expirationTime);
        }
        
        public MelmeLin.Admin.Interfaces.JAS.U2fToken UpdateU2fToken(MelmeLin.Admin.Interfaces.JAS.U2fToken token) {
            return base.Channel.UpdateU2fToken(token);
        }
        
        public MelmeLin.Admin.Interfaces.JAS.U2fToken EnableU2fToken(MelmeLin.Admin.Interfaces.JAS.U2fToken token, bool enable) {
            return base.Channel.EnableU2fToken(token, enable);
        }
        
        public bool DeleteU2fToken(MelmeLin.Admin.Interfaces.JAS.U2fToken token) {
            return base.Channel.DeleteU2fToken(token);
        }
        
        public MelmeLin.Admin.Interfaces.JAS.U2fToken GetU2fToken(string externalId) {
            return base.Channel.GetU2fToken(externalId);
        }
        
        /// <summary>
        /// This follows the same paging contract as the OTP and messaging searches, with a
        /// U2fTokenSearchParam filter.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.U2fToken[] GetU2fTokens(MelmeLin.Admin.Interfaces.JAS.U2fTokenSearchParam searchParam, MelmeLin.Admin.Interfaces.JAS.SortParameter sortParam, int start, int size, out int totalCount) {
            return base.Channel.GetU2fTokens(searchParam, sortParam, start, size, out totalCount);
        }
        
        /// <summary>
        /// The method name has a capital F, unlike the other U2f members. It must match the
        /// IAdministrationService member exactly for this class to implement the interface.
        /// </summary>
        public MelmeLin.Admin.Interfaces.JAS.U2fSettings GetU2FTokenSettings() {
            return base.Channel.GetU2FTokenSettings();
        }
    }
}
