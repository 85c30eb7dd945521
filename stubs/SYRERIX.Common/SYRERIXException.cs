// Stand-in for SYRERIX.Common.SYRERIXException (SYRERIX framework, not in the tree):
// the base exception with a message ID and format arguments, base of MelmeLin's EAPException.
using System;
using System.Runtime.Serialization;

namespace SYRERIX.Common
{
    [Serializable]
    public class SYRERIXException : Exception
    {
        private readonly string m_ID;
        private readonly object[] m_Args;

        public SYRERIXException(string msg, string id)
            : this(msg, id, (Exception)null, null)
        {
        }

        public SYRERIXException(string msg, string id, Exception inner)
            : this(msg, id, inner, null)
        {
        }

        public SYRERIXException(string msg, string id, params object[] args)
            : this(msg, id, (Exception)null, args)
        {
        }

        public SYRERIXException(string msg, string id, Exception inner, params object[] args)
            : base(msg, inner)
        {
            m_ID = id;
            m_Args = args ?? new object[0];
        }

        protected SYRERIXException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_ID = info.GetString("ID");
            object[] args = (object[])info.GetValue("Args", typeof(object[]));
            m_Args = args ?? new object[0];
        }

        /// <summary>Message ID (resource key of the localized text).</summary>
        public string ID
        {
            get { return m_ID; }
        }

        /// <summary>Format arguments of the message.</summary>
        public object[] Args
        {
            get { return m_Args; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ID", m_ID);
            object[] args = new object[m_Args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                object arg = m_Args[i];
                // Arguments that cannot cross a serialization boundary travel as text.
                args[i] = (arg == null || arg.GetType().IsSerializable) ? arg : arg.ToString();
            }
            info.AddValue("Args", args, typeof(object[]));
        }
    }
}
