/*
 * Links a rule to a template for one transport and stores that transport's options in the
 * ParametersData string. Parameters is the parsed form: InitializeParameters builds it from
 * ParametersData, and the accessor methods build it on first use through CheckParameters. Edits to
 * Parameters reach ParametersData only when SaveParameters runs. Wrap copies the stored fields and
 * parses the parameters at once.
 */
using System.Linq;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Interfaces;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    public class NotificationTransportSettings:IWrapping<NotificationTransportSettings>
    {
        protected bool m_Wrapped;

        static object _staticLock = new object();

        static SortPropertyInfo[] _sortParameters;
        
        #region Properties
        
        public int Id { get; set; }
        public int RuleId { get; set; }
        public int TransportTypeId { get; set; }
        public int TemplateId { get; set; }
        public bool Enabled { get; set; }
        public string ParametersData { get; set; }
        #region Helpers
        public virtual NotificationRule NotificationRule { get; set; }
        public virtual NotificationTemplate NotificationTemplate { get; set; }
        public NotificationTransport NotificationTransport
        {
            get { return (NotificationTransport)TransportTypeId; }
            set { TransportTypeId = (int)value; }
        }
        public NotificationTransportParameters Parameters { get; private set; }
        #region SortParameters

        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                lock (_staticLock)
                {
                    if (_sortParameters == null)
                    {
                        _sortParameters = new SortPropertyInfo[] {
						        new SortPropertyInfo("TransportTypeId", "TransportTypeId", Messages.I_EAP_COMMON_NOTIFICATION_TRANSPORT,typeof(int)) { VisibleIndex = 1}
					};
                    }
                }

                return _sortParameters;
            }
        }
        #endregion
        /// <summary>
        /// Replaces any existing Parameters with a fresh object of defaults overlaid by
        /// ParametersData, so unsaved edits to the previous Parameters are lost. The transport type
        /// is read at this point, and a later change of TransportTypeId does not reach Parameters.
        /// </summary>
        public void InitializeParameters()
        {
            Parameters = new NotificationTransportParameters(NotificationTransport);
            Parameters.DeserializeParameters(ParametersData);
        }

        /// <summary>
        /// Parameters must already exist. Calling this before InitializeParameters, or before any
        /// accessor that runs CheckParameters, throws NullReferenceException.
        /// </summary>
        public void SaveParameters()
        {
            ParametersData = Parameters.SerializeParameters();
        }

        #endregion
        #endregion

        public NotificationTransportSettings Wrap()
        {
            if (m_Wrapped)
                return this;

            // The navigation properties NotificationRule and NotificationTemplate are not copied.
            // The copy parses its own Parameters from the copied ParametersData.
            var w = new NotificationTransportSettings()
            {
                m_Wrapped = true,

                Id = Id,
                RuleId = RuleId,
                TransportTypeId = TransportTypeId,
                TemplateId = TemplateId,
                Enabled = Enabled,
                ParametersData = ParametersData
            };

            w.InitializeParameters();
            return w;
        }

        /// <summary>
        /// Uses the same mask rule as NotificationRuleItem, but on Parameters.StateMask: zero
        /// passes, and otherwise all bits of eventType must be set. With the default mask 15,
        /// eventType 8 passes and eventType 16 fails (16 &amp; 15 = 0).
        /// </summary>
        public bool EventTypeIsEnabled(int eventType)
        {
            CheckParameters();

            if (eventType == 0)
                return true;

            if (Parameters == null)
                InitializeParameters();

            return (Parameters.StateMask & eventType) == eventType;
        }
        private void CheckParameters()
        {
            if (Parameters == null)
                InitializeParameters();
        }
        /// <summary>
        /// For EMail the receivers are joined with ';', so ["a", "b"] gives "a;b", and null
        /// receivers give an empty string. Transports other than EMail and Syslog give an empty
        /// string.
        /// </summary>
        public string GetReceiversString()
        {
            CheckParameters();
            switch (NotificationTransport)
            {
                case NotificationTransport.EMail:
                    if (Parameters.Receivers == null)
                        return string.Empty;

                    return string.Join(NotificationTransportParameters.DefaultDelimiter.ToString(), Parameters.Receivers);

                case NotificationTransport.Syslog:
                    return "STUB";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only Parameters changes; ParametersData keeps the old receivers until SaveParameters
        /// runs.
        /// </summary>
        public void ClearReceivers()
        {
            CheckParameters();
            Parameters.ClearReceivers();

        }

        /// <summary>
        /// EMail requires a non-empty Mail and Syslog requires a positive Id, which match what
        /// GetReceiverProperty returns for each transport. Other transports accept no user. A null
        /// user throws NullReferenceException for EMail and Syslog.
        /// </summary>
        public bool IsValidReceiverProperty(User user)
        {
            CheckParameters();
            switch (NotificationTransport)
            {
                case NotificationTransport.EMail:
                    return !string.IsNullOrEmpty(user.Mail);

                case NotificationTransport.Syslog:
                    return user.Id > 0;

                default:
                    return false;
            }
        }
        public string GetReceiverProperty(User user)
        {
            CheckParameters();

            switch (NotificationTransport)
            {
                case NotificationTransport.EMail:
                    return user.Mail;

                case NotificationTransport.Syslog:
                    return user.Id.ToString();

                default:
                    return string.Empty;
            }
        }

    }

}
