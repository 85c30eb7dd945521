/*
 * Per-transport notification options that round-trip through a string. The constructor applies
 * defaults, DeserializeParameters overlays a stored copy through CopyProperties, and
 * SerializeParameters writes the current values back. Receivers can also be read and set as one
 * string joined with ';'.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Common;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    [DataContract]
    public class NotificationTransportParameters
    {
        public const char DefaultDelimiter = ';';
        public const int DefaultShowPeriod = 24;
        public const bool DefaultRepeatAlertEnabled = false;
        public const int DefaultAlertFrequency = 24;

        public NotificationTransportParameters(NotificationTransport transportType)
        {
            TransportType = transportType;
            RepeatAlertEnabled = DefaultRepeatAlertEnabled;
            AlertFrequency = DefaultAlertFrequency;
            ShowPeriod = DefaultShowPeriod;
            // 15 sets the four lowest bits (1, 2, 4 and 8), so an event type built only from those
            // bits passes a mask check against this default.
            StateMask = 15;
        }
        

        /// <summary>
        /// TransportType is not a data member and is set only by the constructor, so serialization
        /// and CopyProperties leave it unchanged.
        /// </summary>
        public NotificationTransport TransportType { get; private set; }

        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public int StateMask { get; set; }
        [DataMember]
        public bool RepeatAlertEnabled { get; set; }
        [DataMember]
        public int? AlertFrequency { get; set; }
        [DataMember]
        public string[] Receivers { get; set; }
        [DataMember]
        public int[] ReceiversIds { get; set; }
        [DataMember]
        public int ShowPeriod { get; set; }

        public string GetReceiversString()
        {
            if (Receivers == null)
                return string.Empty;

            return string.Join(DefaultDelimiter.ToString(), Receivers);
        }

        /// <summary>
        /// A null string throws NullReferenceException. An empty string yields one empty receiver,
        /// and "a;;b" yields ["a", "", "b"]. ReceiversIds is cleared, which drops the ids that
        /// belonged to the previous list.
        /// </summary>
        public void SetReceivers(string receiversString)
        {
            Receivers = receiversString.Split(new char[] { DefaultDelimiter });
            ReceiversIds = null;
        }

        public void ClearReceivers()
        {
            Receivers = null;
            ReceiversIds = null;
        }

        /// <summary>
        /// A null source is ignored. Receivers and ReceiversIds are taken as array references, so
        /// both objects share the same arrays afterwards.
        /// </summary>
        public void CopyProperties(NotificationTransportParameters source)
        {
            if (source == null)
                return;

            Subject = source.Subject;
            StateMask = source.StateMask;
            RepeatAlertEnabled = source.RepeatAlertEnabled;
            AlertFrequency = source.AlertFrequency;
            Receivers = source.Receivers;
            ReceiversIds = source.ReceiversIds;
            ShowPeriod = source.ShowPeriod;

        }
        /// <summary>
        /// A null or empty string leaves the constructor defaults in place. Otherwise the stored
        /// values overwrite every data member except TransportType.
        /// </summary>
        public void DeserializeParameters(string parametersData)
        {
            if (!string.IsNullOrEmpty(parametersData))
            {
                CopyProperties(
                    SerializationHelpers.Deserialize<NotificationTransportParameters>(parametersData));
            }

        }
        public string SerializeParameters()
        {
            return SerializationHelpers.Serialize(this);
        }
    }

}
