/*
 * Declares audit journals over a chosen event type. A creator builds one from an admin session,
 * and the journal can be enumerated from the start or from a saved cursor, report its size and be
 * cleared. JournalCursor is a serializable, non-generic handle; the generic cursor keeps an offset
 * and the previous and current events.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace MelmeLin.Common.Tokens
{
    public interface IJournalStatus
    {        
        uint Size { get; }
     }

    public interface IAuditJournalCreator
    {
        IAuditJournal<T> CreateAuditJournal<T>(MelmeLin.CAPI.Adapter.TokenAdminSession session) where T : Tokens.EventBase;
    }

    public interface IAuditJournal<T> : IDisposable, System.Collections.Generic.IEnumerable<T> where T : EventBase
    {
        IJournalEnumerator<T> GetEnumerator(JournalCursor cursor);

        IJournalStatus Status { get; }

        void ClearJournal();
    }

    [Serializable()]
    public abstract class JournalCursor: ISerializable
    {
        /// <summary>
        /// Lets Cursor and GetEnumerator exchange one non-generic cursor type.
        /// </summary>
        public abstract void GetObjectData(SerializationInfo info, StreamingContext context);
    }

    [Serializable()]
    internal class JournalCursor<T> : JournalCursor where T : EventBase
    {
        /// <summary>
        /// A fresh cursor starts at offset 0 with no previous or current event.
        /// </summary>
        public JournalCursor()
        {
            Offset = 0;
            Previous = default(T);
            Current = default(T);
        }
        /// <summary>
        /// Reads the same three names that GetObjectData writes, so renaming a key on one side
        /// breaks restoring saved cursors.
        /// </summary>
        public JournalCursor(SerializationInfo info, StreamingContext context)
        {
            this.Offset = (UInt32)info.GetValue("Offset", typeof(UInt32));
            this.Current = (T)info.GetValue("Current", typeof(T));
            this.Previous = (T)info.GetValue("Previous", typeof(T));
        }

        public uint Offset { get; set; }
        public T Previous { get; set; }
        public T Current { get; set; }


        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Offset", Offset);
            info.AddValue("Current", Current);
            info.AddValue("Previous", Previous);
        }
    }
    

    public interface IJournalEnumerator<T> : System.Collections.Generic.IEnumerator<T>
        where T : EventBase
    {
        JournalCursor Cursor { get; }
    }
}
