/*
 * One line of a sync report: the profile it concerns, its item type, message, details, creation
 * time and flags.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class SyncReportItem
    {
        /// <summary>
        /// These defaults hold for items made in code or by XmlSerializer. Created takes the local
        /// time of construction, and TokenObjectId stays int.MinValue until it is set.
        /// </summary>
        public SyncReportItem()
        {
            Created = DateTime.Now;
            IsError = false;
            ItemType = ReportItemType.General;
            TokenObjectId = int.MinValue;
            ContinueWaitingIssue = false;
        }

        [DataMember]
        public int ProfileId { get; set; }

        [DataMember]
        public string ProfileName{ get; set; }

        [DataMember]
        public string ProfileType { get; set; }

        [DataMember]
        public int TokenObjectId { get; set; }

        [DataMember]
        public ReportItemType ItemType { get; set; }

        /// <summary>
        /// The empty setter makes this property read/write, so XmlSerializer writes the localized
        /// text. Any value read back is discarded, and the text is recomputed from ItemType.
        /// </summary>
        [IgnoreDataMember]
        public string ItemTypeFormatted {
            get
            {
                return LocalizedEnumConverter.ConvertToString(ItemType);
            }
            set { }
        }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public DateTime Created { get; set; }

        [DataMember]
        public Boolean IsError { get; set; }

        [DataMember]
        public Boolean ContinueWaitingIssue { get; set; }

        public override string ToString()
        {
            return string.Format("SyncReportItem -> ProfileName: {0}, ItemType: {1}, Message: {2}", ProfileName, ItemTypeFormatted, Message);
        }        
    }
}
