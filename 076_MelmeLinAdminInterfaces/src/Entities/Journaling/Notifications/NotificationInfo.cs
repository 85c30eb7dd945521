/*
 * Describes one event message for data-contract transfer. The constructor stores the message code,
 * the event-type code and the licence requirements. It also derives Description from the localized
 * text of the message enum, with that text's placeholders filled by an ellipsis.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common.Interfaces;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    [DataContract]
    public class NotificationInfo
    {
        private const string cDelimeter = "...";
       
        #region Properties

        [DataMember]
        public int EventMessageId { get; set; }

        [DataMember]
        public int EventMessageTypeId { get; set; }

        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public bool EnterpriseLicenseRequired { get; set; }
        [DataMember]
        public string[] RequiredLicenses { get; set; }

        #endregion

        #region .ctor

        /// <summary>
        /// messageType must be a boxed enum whose underlying type is int. Otherwise the unboxing to
        /// int or the cast to Enum throws InvalidCastException.
        /// </summary>
        public NotificationInfo(object messageType, EventMessageType type, bool enterpriseLicenseRequired, string[] requiredLicenses)
        {
            EventMessageId = (int)messageType;
            EventMessageTypeId = (int)type;
            Description = GetEventName((Enum)messageType);
            EnterpriseLicenseRequired = enterpriseLicenseRequired;
            RequiredLicenses = requiredLicenses;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Example: the localized text "User '{0}' changed {1}." first loses its apostrophes and
        /// trailing dots. Then {0} and {1} become "...", giving "User ... changed ...". A
        /// placeholder index above 3 makes string.Format throw FormatException.
        /// </summary>
        private string GetEventName(Enum messageType)
        {
            return string.Format(LocalizedEnumConverter.ConvertToString(messageType).Replace("'", string.Empty).TrimEnd(new char[] { '.' }), cDelimeter, cDelimeter, cDelimeter, cDelimeter);
        }

        #endregion
    }

}
