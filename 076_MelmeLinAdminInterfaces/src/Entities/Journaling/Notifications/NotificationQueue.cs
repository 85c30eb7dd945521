/*
 * One queued notification as read from a data reader. Bind fills every property from named
 * columns, and the helper properties give typed enum views over the stored integer codes. Both
 * Bind overloads share one implementation, so the SqlDataReader path and the DbDataReader path map
 * columns identically.
 */
using System;
using System.Data.SqlClient;
using MelmeLin.Admin.Interfaces.DataObject;
using System.Data.Common;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    public class NotificationQueue: IDataReaderBindable, IDbDataReaderBindable
    {
        #region Properties

        public int Id { get; set; }
        public string Message { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? FirstProcessDate { get; set; }
        public DateTime? LastProcessDate { get; set; }        
        public int EventTypeId { get; set; }
        public string Exception { get; set; }
        public int ProcessCounter { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public int NotificationTargetId { get; set; }
        public int? EventMessageId { get; set; }
        public int EventMessageTypeId { get; set; }
        public byte[] Attachment { get; set; }
        public int TransportTypeId { get; set; }

        #endregion

        #region Methods
        
        #region Helpers

        /// <summary>
        /// The enum helpers cast without checking. Any stored integer passes through, so a code
        /// with no matching named member still yields a value of that enum type. Setting a helper
        /// overwrites the matching Id field.
        /// </summary>
        public NotificationTarget NotificationTarget
        {
            get { return (NotificationTarget)NotificationTargetId; }
            set { NotificationTargetId = (int)value; }
        }
        public MelmeLin.Common.Interfaces.EventMessageType EventMessageType
        {
            get { return (MelmeLin.Common.Interfaces.EventMessageType)EventMessageTypeId; }
            set { EventMessageTypeId = (int)value; }
        }
        public NotificationTransport TransportType
        {
            get { return (NotificationTransport)TransportTypeId; }
            set { TransportTypeId = (int)value; }
        }
        #endregion
                
        #endregion


        /// <summary>
        /// SqlDataReader derives from DbDataReader, so this public overload forwards to the
        /// explicit interface implementation through a cast.
        /// </summary>
        public void Bind(SqlDataReader rec)
        {
            ((IDbDataReaderBindable)this).Bind(rec);
        }
        void IDbDataReaderBindable.Bind(System.Data.Common.DbDataReader rec)
        {
            // Column names must match these strings exactly. EventMessageId, FirstProcessDate and
            // LastProcessDate are the only values read as nullable, matching their nullable
            // property types.
            Id = rec.GetT<int>("Id");
            EventMessageId = rec.GetNullableT<int>("EventMessageId");
            EventMessageTypeId = rec.GetT<int>("EventMessageTypeId");
            NotificationTargetId = rec.GetT<int>("NotificationTargetId");
            EventTypeId = rec.GetT<int>("EventTypeId");
            Message = rec.GetT<string>("Message");
            Exception = rec.GetT<string>("Exception");
            CreatedDate = rec.GetT<DateTime>("CreatedDate");
            FirstProcessDate = rec.GetNullableT<DateTime>("FirstProcessDate");
            LastProcessDate = rec.GetNullableT<DateTime>("LastProcessDate");
            TransportTypeId = rec.GetT<int>("TransportTypeId");
            Attachment = rec.GetT<byte[]>("Attachment");
            ProcessCounter = rec.GetT<int>("ProcessCounter");
            To = rec.GetT<string>("To");
            Subject = rec.GetT<string>("Subject");
        }
    }


}
