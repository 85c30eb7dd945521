/*
 * Holds one user account read from an external account system as a serializable record: identity,
 * naming, organization, mail and location fields, a registration flag, the parent container and
 * extra properties. ObjectId exposes ExternalId under a second name, and the CN setter caps its
 * input. ValidateEmail checks the two mail fields for length, and SortParameters lists the columns
 * that user lists can be sorted by.
 */
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Common.AccountSystem
{
    [DataContract]
    public class ExternalUser : IAccountSystemObject
    {
        private int _accountSystemId;
        private string _accountName;
        private string _fullName;
        private string _cn;
        private string _externalId;
        private string _department;
        private string _title;
        private string _description;
        private string _mail;
        private string _otherMailBox;
        private bool _isRegistered;
        private string _parentObjectId;

        /// <summary>
        /// New users start enabled; the constructor assigns the same value again.
        /// </summary>
        private bool _enabled = true;
        /// <summary>
        /// ParentObjectName and the four location fields below start as empty strings, while the
        /// other string fields start null.
        /// </summary>
        private string _parentObjectName = string.Empty;

        private string _company = string.Empty;
        private string _locality = string.Empty;
        private string _state = string.Empty;
        private string _country = string.Empty;

        public ExternalUser()
        {
            _enabled = true;
        }

        [DataMember]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        [DataMember]
        public int AccountSystemId
        {
            get { return _accountSystemId; }
            set { _accountSystemId = value; }
        }

        [DataMember]
        public string AccountName
        {
            get { return _accountName; }
            set { _accountName = value; }
        }

        [DataMember]
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        [DataMember]
        public string CN
        {
            get { return _cn; }
            // Every assignment goes through Helpers.TruncateString with a limit of 3999, so the
            // stored value is capped however it is assigned.
            set { _cn = Helpers.TruncateString(value, 3999); }
        }

        [DataMember]
        public string ExternalId
        {
            get { return _externalId; }
            set { _externalId = value; }
        }

        [DataMember]
        public string Department
        {
            get { return _department; }
            set { _department = value; }
        }

        [DataMember]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [DataMember]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [DataMember]
        public string Mail
        {
            get { return _mail; }
            set { _mail = value; }
        }

        [DataMember]
        public string OtherMailBox
        {
            get { return _otherMailBox; }
            set { _otherMailBox = value; }
        }

        [DataMember]
        public bool IsRegistered
        {
            get { return _isRegistered; }
            set { _isRegistered = value; }
        }

        [DataMember]
        public string ParentObjectId
        {
            get { return _parentObjectId; }
            set { _parentObjectId = value; }
        }

        [DataMember]
        public string ParentObjectName
        {
            get { return _parentObjectName; }
            set { _parentObjectName = value; }
        }

        /// <summary>
        /// Not a DataMember, so it is not serialized on its own; it always reflects the current
        /// ExternalId.
        /// </summary>
        public string ObjectId
        {
            get { return ExternalId; }
        }

        [DataMember]
        public string Company
        {
            get { return _company; }
            set { _company = value; }
        }

        [DataMember]
        public string Locality
        {
            get { return _locality; }
            set { _locality = value; }
        }

        [DataMember]
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        [DataMember]
        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }


        /// <summary>
        /// Has no default, so it stays null until assigned.
        /// </summary>
        [DataMember]
        public UserProperty[] Properties { get; set; }

        /// <summary>
        /// Returns false when either Mail or OtherMailBox is longer than 50 characters. Null values
        /// pass, and a 50-character value passes while a 51-character one fails.
        /// </summary>
        public bool ValidateEmail()
        {
            return !((Mail != null && Mail.Length > 50) || (OtherMailBox != null && OtherMailBox.Length > 50));
        }

        /// <summary>
        /// Each entry pairs a property name with a key string and a label; the keys include Active
        /// Directory attribute names such as sAMAccountName, displayName and objectSid. The SID and
        /// Organization Unit entries use literal labels in place of Messages resources.
        /// </summary>
        public static readonly SortPropertyInfo[] SortParameters = new[]
                    {
                        new SortPropertyInfo(nameof(ExternalUser.AccountName), "sAMAccountName", Messages.I_EAP_COMMON_ACCOUNT_NAME, null),
                        new SortPropertyInfo(nameof(ExternalUser.FullName), "displayName", Messages.I_EAP_COMMON_FULL_NAME, null),
                        new SortPropertyInfo(nameof(ExternalUser.Description), "description", Messages.I_EAP_COMMON_DESCRIPTION, null),
                        new SortPropertyInfo(nameof(ExternalUser.Department), "department", Messages.I_EAP_COMMON_DEPARTAMENT, null),
                        new SortPropertyInfo(nameof(ExternalUser.Title), "title", Messages.I_EAP_COMMON_TITLE, null),
                        new SortPropertyInfo(nameof(ExternalUser.Mail), "mail", Messages.I_EAP_COMMON_ADDRESS, null),
                        new SortPropertyInfo("SID", "objectSid", "SID", null),
                        new SortPropertyInfo(nameof(ExternalUser.ParentObjectName), "ou", "Organization Unit", null),
                        new SortPropertyInfo(nameof(ExternalUser.IsRegistered), "registered", Messages.I_EAP_COMMON_REGISTRATION, null)
                     };
    }
}
