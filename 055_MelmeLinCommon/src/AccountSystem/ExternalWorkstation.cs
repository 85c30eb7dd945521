/*
 * Holds one workstation read from an external account system as a serializable record: NetBIOS and
 * DNS names, CN, description, operating system name and version, a registration flag and the
 * parent container. ObjectId exposes ExternalId under a second name. SortParameters lists the
 * columns that workstation lists can be sorted by, with the NetBIOS name as the default.
 */
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Common.AccountSystem
{
    [DataContract]
    public class ExternalWorkstation : IAccountSystemObject
    {
        private int _accountSystemId;
        private string _netBiosName;
        private string _dnsName;
        private string _cn;
        private string _description;
        private string _externalId;
        private bool _isRegistered;
        private string _parentObjectId;
        private string _osName;
        private string _osVersion;

        /// <summary>
        /// Workstations start enabled and with an empty ParentObjectName; the other string fields
        /// start null.
        /// </summary>
        private bool _enabled = true;
        private string _parentObjectName = string.Empty;

        public ExternalWorkstation()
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
        public string NetBIOSName
        {
            get { return _netBiosName; }
            set { _netBiosName = value; }
        }

        [DataMember]
        public string DnsName
        {
            get { return _dnsName; }
            set { _dnsName = value; }
        }

        [DataMember]
        public string CN
        {
            get { return _cn; }
            // Stored as given; unlike ExternalUser.CN, there is no length cap here.
            set { _cn = value; }
        }

        [DataMember]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [DataMember]
        public string ExternalId
        {
            get { return _externalId; }
            set { _externalId = value; }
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

        [DataMember]
        public string OSName
        {
            get { return _osName; }
            set { _osName = value; }
        }

        [DataMember]
        public string OSVersion
        {
            get { return _osVersion; }
            set { _osVersion = value; }
        }

        /// <summary>
        /// Not a DataMember, so only ExternalId is serialized; this property always mirrors it.
        /// </summary>
        public string ObjectId
        {
            get { return ExternalId; }
        }

        /// <summary>
        /// The NetBIOSName entry is the only one with DefaultSort set, through an object
        /// initializer after construction. Keys include the Active Directory attributes name,
        /// dNSHostName and objectSid. The SID and Organization Unit entries use literal labels in
        /// place of Messages resources.
        /// </summary>
        public static readonly SortPropertyInfo[] SortParameters = new[]
                    {
                        new SortPropertyInfo(nameof(ExternalWorkstation.NetBIOSName), "name", Messages.I_EAP_COMMON_NETBIOS, null) { DefaultSort = true },
                        new SortPropertyInfo(nameof(ExternalWorkstation.DnsName), "dNSHostName", Messages.I_EAP_COMMON_DNS, null),
                        new SortPropertyInfo(nameof(ExternalWorkstation.Description), "description", Messages.I_EAP_COMMON_DESCRIPTION, null),
                        new SortPropertyInfo("SID", "objectSid", "SID", null),
                        new SortPropertyInfo(nameof(ExternalWorkstation.ParentObjectName), "ou", "Organization Unit", null),
                        new SortPropertyInfo(nameof(ExternalWorkstation.IsRegistered), "registered", Messages.I_EAP_COMMON_REGISTRATION, null)
                     };
    }
}
