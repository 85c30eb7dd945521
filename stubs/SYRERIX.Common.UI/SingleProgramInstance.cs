// Stand-in for SYRERIX.Common.UI.SingleProgramInstance (SYRERIX framework, not in the tree): tells
// whether this is the only running copy of a program and lets a later copy signal the first one.
// The first copy owns a loopback TCP port derived from the unique name; a later copy cannot bind
// it and signals by connecting to it.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SYRERIX.Common.UI
{
    public class SingleProgramInstance : IDisposable
    {
        private readonly int m_Port;
        private TcpListener m_Listener;

        /// <summary>Raised in the first copy (on a worker thread) when a later copy signals.</summary>
        public event EventHandler OtherInstanceLaunched;

        public SingleProgramInstance(string uniqueName)
        {
            Helpers.CheckNullOrEmpty(uniqueName, "uniqueName");
            m_Port = 49152 + (int)(StableHash(uniqueName) % 16000);
            try
            {
                m_Listener = new TcpListener(IPAddress.Loopback, m_Port);
                m_Listener.ExclusiveAddressUse = true;
                m_Listener.Start();
                Thread thread = new Thread(Listen);
                thread.IsBackground = true;
                thread.Name = "SingleProgramInstance";
                thread.Start();
            }
            catch (SocketException)
            {
                m_Listener = null;
            }
        }

        /// <summary>True in the first copy.</summary>
        public bool IsSingleInstance
        {
            get { return m_Listener != null; }
        }

        /// <summary>Signals the first copy that another copy was started.</summary>
        public void NotifyOwnerProcess()
        {
            if (IsSingleInstance)
                return;
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, m_Port);
                }
            }
            catch (SocketException)
            {
            }
        }

        private void Listen()
        {
            TcpListener listener = m_Listener;
            while (listener != null)
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                    }
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                EventHandler handler = OtherInstanceLaunched;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        private static uint StableHash(string text)
        {
            uint hash = 2166136261;
            foreach (char c in text)
            {
                hash ^= c;
                hash *= 16777619;
            }
            return hash;
        }

        public void Dispose()
        {
            TcpListener listener = m_Listener;
            m_Listener = null;
            if (listener != null)
                listener.Stop();
        }
    }
}
