using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using SYRERIX.Common;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Admin.Interfaces.JAS
{
    /// <summary>
    /// Data structure to contain application preferences required for OTP validation.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "OtpCounterPreferences", Namespace = "http://schemas.datacontract.org/2004/07/Aladdin.JAS.Common.Model")]
    public class OtpCounterPreferences : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        [OptionalField]
        private AuthenticationMode AuthenticationModeField;

        [OptionalField]
        private int AuthenticationWindowField;

        [OptionalField]
        private int BackwardSearchCountField;

        [OptionalField]
        private int ForwardSearchCountField;

        [OptionalField]
        private int MaxAuthFailCountField;

        [OptionalField]
        private int PasswordIntervalField;

        [OptionalField]
        private DateTime SyncStartDateTimeField;

        [OptionalField]
        private long SyncStartTimeField;

        [OptionalField]
        private int SynchronizationWindowField;

        [OptionalField]
        private bool UpdateAuthenticationModeField;

        [OptionalField]
        private bool UpdateAuthenticationWindowField;

        [OptionalField]
        private bool UpdateBackwardSearchCountField;

        [OptionalField]
        private bool UpdateForwardSearchCountField;

        [OptionalField]
        private bool UpdatePasswordIntervalField;

        [OptionalField]
        private bool UpdateSyncStartTimeField;

        [OptionalField]
        private bool UpdateSyncronizationWindowField;

        public static readonly DateTime DefaultSyncStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        [XmlIgnore]
        public static readonly OtpCounterPreferences Default = new OtpCounterPreferences
        {
            AuthenticationMode = JAS.AuthenticationMode.Password,
            MaxAuthFailCount = OtpCounterPreferencesConstraints.MaxAuthFailCount,
            AuthenticationWindow = 10,
            SynchronizationWindow = 100,
            PasswordInterval = 30,
            SyncStartDateTime = DefaultSyncStartTime,
            BackwardSearchCount = 10,
            ForwardSearchCount = 10
        };

        public static bool ValidateSyncDateTime(string datetimeString)
        {
            DateTime datetime;
            if (!DateTime.TryParse(datetimeString, out datetime))
            {
                return false;
            }

            return ValidateSyncDateTime(datetime);
        }

        public static bool ValidateSyncDateTime(DateTime datetime)
        {
            return DateTime.Compare(datetime, OtpCounterPreferencesConstraints.UnixZeroDateTime) >= 0;
        }

        public static OtpCounterPreferences FromEntity(OtpCounterPreferencesEntity preferencesEntity)
        {
            if (preferencesEntity != null)
            {
                return new OtpCounterPreferences
                {
                    AuthenticationMode = (AuthenticationMode)preferencesEntity.AuthenticationModeId,
                    AuthenticationWindow = preferencesEntity.AuthenticationWindow,
                    SynchronizationWindow = preferencesEntity.SynchronizationWindow,
                    PasswordInterval = preferencesEntity.PasswordInterval,
                    SyncStartTime = preferencesEntity.SyncStartTime,

                    BackwardSearchCount = preferencesEntity.BackwardSearchCount,
                    ForwardSearchCount = preferencesEntity.ForwardSearchCount
                };
            }

            return null;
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
        public AuthenticationMode AuthenticationMode
        {
            get
            {
                return this.AuthenticationModeField;
            }
            set
            {
                if ((this.AuthenticationModeField.Equals(value) != true))
                {
                    this.AuthenticationModeField = value;
                    this.RaisePropertyChanged("AuthenticationMode");
                }
            }
        }

        [DataMember]
        public int AuthenticationWindow
        {
            get
            {
                return this.AuthenticationWindowField;
            }
            set
            {
                if ((this.AuthenticationWindowField.Equals(value) != true))
                {
                    this.AuthenticationWindowField = value;
                    this.RaisePropertyChanged("AuthenticationWindow");
                }
            }
        }

        [DataMember]
        public int BackwardSearchCount
        {
            get
            {
                return this.BackwardSearchCountField;
            }
            set
            {
                if ((this.BackwardSearchCountField.Equals(value) != true))
                {
                    this.BackwardSearchCountField = value;
                    this.RaisePropertyChanged("BackwardSearchCount");
                }
            }
        }

        [DataMember]
        public int ForwardSearchCount
        {
            get
            {
                return this.ForwardSearchCountField;
            }
            set
            {
                if ((this.ForwardSearchCountField.Equals(value) != true))
                {
                    this.ForwardSearchCountField = value;
                    this.RaisePropertyChanged("ForwardSearchCount");
                }
            }
        }

        [DataMember]
        public int MaxAuthFailCount
        {
            get
            {
                return this.MaxAuthFailCountField;
            }
            set
            {
                if ((this.MaxAuthFailCountField.Equals(value) != true))
                {
                    this.MaxAuthFailCountField = value;
                    this.RaisePropertyChanged("MaxAuthFailCount");
                }
            }
        }

        [DataMember]
        public int PasswordInterval
        {
            get
            {
                return this.PasswordIntervalField;
            }
            set
            {
                if ((this.PasswordIntervalField.Equals(value) != true))
                {
                    this.PasswordIntervalField = value;
                    this.RaisePropertyChanged("PasswordInterval");
                }
            }
        }

        [DataMember]
        public DateTime SyncStartDateTime
        {
            get
            {
                return this.SyncStartDateTimeField;
            }
            set
            {
                if ((this.SyncStartDateTimeField.Equals(value) != true))
                {
                    this.SyncStartDateTimeField = value;
                    this.RaisePropertyChanged("SyncStartDateTime");
                }
            }
        }

        [DataMember]
        public long SyncStartTime
        {
            get
            {
                return this.SyncStartTimeField;
            }
            set
            {
                if ((this.SyncStartTimeField.Equals(value) != true))
                {
                    this.SyncStartTimeField = value;
                    this.RaisePropertyChanged("SyncStartTime");
                }
            }
        }

        [DataMember]
        public int SynchronizationWindow
        {
            get
            {
                return this.SynchronizationWindowField;
            }
            set
            {
                if ((this.SynchronizationWindowField.Equals(value) != true))
                {
                    this.SynchronizationWindowField = value;
                    this.RaisePropertyChanged("SynchronizationWindow");
                }
            }
        }

        [DataMember]
        public bool UpdateAuthenticationMode
        {
            get
            {
                return this.UpdateAuthenticationModeField;
            }
            set
            {
                if ((this.UpdateAuthenticationModeField.Equals(value) != true))
                {
                    this.UpdateAuthenticationModeField = value;
                    this.RaisePropertyChanged("UpdateAuthenticationMode");
                }
            }
        }

        [DataMember]
        public bool UpdateAuthenticationWindow
        {
            get
            {
                return this.UpdateAuthenticationWindowField;
            }
            set
            {
                if ((this.UpdateAuthenticationWindowField.Equals(value) != true))
                {
                    this.UpdateAuthenticationWindowField = value;
                    this.RaisePropertyChanged("UpdateAuthenticationWindow");
                }
            }
        }

        [DataMember]
        public bool UpdateBackwardSearchCount
        {
            get
            {
                return this.UpdateBackwardSearchCountField;
            }
            set
            {
                if ((this.UpdateBackwardSearchCountField.Equals(value) != true))
                {
                    this.UpdateBackwardSearchCountField = value;
                    this.RaisePropertyChanged("UpdateBackwardSearchCount");
                }
            }
        }

        [DataMember]
        public bool UpdateForwardSearchCount
        {
            get
            {
                return this.UpdateForwardSearchCountField;
            }
            set
            {
                if ((this.UpdateForwardSearchCountField.Equals(value) != true))
                {
                    this.UpdateForwardSearchCountField = value;
                    this.RaisePropertyChanged("UpdateForwardSearchCount");
                }
            }
        }

        [DataMember]
        public bool UpdatePasswordInterval
        {
            get
            {
                return this.UpdatePasswordIntervalField;
            }
            set
            {
                if ((this.UpdatePasswordIntervalField.Equals(value) != true))
                {
                    this.UpdatePasswordIntervalField = value;
                    this.RaisePropertyChanged("UpdatePasswordInterval");
                }
            }
        }

        [DataMember]
        public bool UpdateSyncStartTime
        {
            get
            {
                return this.UpdateSyncStartTimeField;
            }
            set
            {
                if ((this.UpdateSyncStartTimeField.Equals(value) != true))
                {
                    this.UpdateSyncStartTimeField = value;
                    this.RaisePropertyChanged("UpdateSyncStartTime");
                }
            }
        }

        [DataMember]
        public bool UpdateSyncronizationWindow
        {
            get
            {
                return this.UpdateSyncronizationWindowField;
            }
            set
            {
                if ((this.UpdateSyncronizationWindowField.Equals(value) != true))
                {
                    this.UpdateSyncronizationWindowField = value;
                    this.RaisePropertyChanged("UpdateSyncronizationWindow");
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
