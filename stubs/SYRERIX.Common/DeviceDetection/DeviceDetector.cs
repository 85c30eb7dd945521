// Stand-in for SYRERIX.Common.DeviceDetection (SYRERIX framework, not in the tree): reports smart-card
// insertion and removal. It polls PC/SC (winscard.dll on Windows, pcsc-lite elsewhere) on a
// background thread; without a PC/SC service no event is raised.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace SYRERIX.Common.DeviceDetection
{
    public delegate void CardInsertEventHandler();

    public delegate void CardRemoveEventHandler();

    public class DeviceDetector
    {
        private static readonly object s_Lock = new object();
        private static DeviceDetector s_Instance;

        private const int SCARD_SCOPE_SYSTEM = 2;
        private const int SCARD_STATE_UNAWARE = 0;
        private const int SCARD_STATE_CHANGED = 0x2;
        private const int SCARD_STATE_PRESENT = 0x20;
        private const int SCARD_E_TIMEOUT = unchecked((int)0x8010000A);
        private const int PollTimeout = 1000;

        private readonly Dictionary<string, bool> m_Present = new Dictionary<string, bool>();

        /// <summary>Called when a card is put into a reader.</summary>
        public CardInsertEventHandler OnCardInserted { get; set; }

        /// <summary>Called when a card is taken out of a reader.</summary>
        public CardRemoveEventHandler OnCardRemoved { get; set; }

        private DeviceDetector()
        {
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = "DeviceDetector";
            thread.Start();
        }

        /// <summary>The one detector of the process.</summary>
        public static DeviceDetector GetDeviceDetector()
        {
            lock (s_Lock)
            {
                if (s_Instance == null)
                    s_Instance = new DeviceDetector();
                return s_Instance;
            }
        }

        private void Run()
        {
            try
            {
                while (true)
                {
                    IntPtr context;
                    if (Native.EstablishContext(out context) != 0)
                    {
                        Thread.Sleep(5000);
                        continue;
                    }
                    try
                    {
                        bool first = true;
                        while (Poll(context, first))
                            first = false;
                    }
                    finally
                    {
                        Native.ReleaseContext(context);
                    }
                    Thread.Sleep(PollTimeout);
                }
            }
            catch (DllNotFoundException)
            {
                // No PC/SC library: no events.
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        /// <summary>One round; false when the context must be renewed.</summary>
        private bool Poll(IntPtr context, bool first)
        {
            string[] readers = Native.ListReaders(context);
            if (readers == null)
            {
                Thread.Sleep(PollTimeout);
                if (!first)
                    Update(new Dictionary<string, bool>());
                return readers != null || Native.LastError == Native.SCARD_E_NO_READERS_AVAILABLE;
            }

            Native.ReaderStates states = new Native.ReaderStates(readers);
            for (int i = 0; i < readers.Length; i++)
            {
                bool present;
                m_Present.TryGetValue(readers[i], out present);
                states.SetCurrentState(i, first ? SCARD_STATE_UNAWARE : (present ? SCARD_STATE_PRESENT : 0));
            }
            int rc = states.GetStatusChange(context, first ? 0 : PollTimeout);
            try
            {
                if (rc != 0 && rc != SCARD_E_TIMEOUT)
                    return false;

                Dictionary<string, bool> now = new Dictionary<string, bool>();
                for (int i = 0; i < readers.Length; i++)
                {
                    int state = states.GetEventState(i);
                    bool present;
                    m_Present.TryGetValue(readers[i], out present);
                    now[readers[i]] = (rc == 0 && (state & SCARD_STATE_CHANGED) != 0)
                        ? (state & SCARD_STATE_PRESENT) != 0 : present;
                }
                if (first)
                {
                    foreach (KeyValuePair<string, bool> pair in now)
                        m_Present[pair.Key] = pair.Value;
                }
                else
                {
                    Update(now);
                }
                return true;
            }
            finally
            {
                states.Dispose();
            }
        }

        private void Update(Dictionary<string, bool> now)
        {
            int inserted = 0, removed = 0;
            foreach (KeyValuePair<string, bool> pair in now)
            {
                bool before;
                m_Present.TryGetValue(pair.Key, out before);
                if (pair.Value && !before) inserted++;
                if (!pair.Value && before) removed++;
            }
            foreach (KeyValuePair<string, bool> pair in m_Present)
            {
                if (pair.Value && !now.ContainsKey(pair.Key)) removed++;
            }
            m_Present.Clear();
            foreach (KeyValuePair<string, bool> pair in now)
                m_Present[pair.Key] = pair.Value;

            for (int i = 0; i < removed; i++)
            {
                CardRemoveEventHandler handler = OnCardRemoved;
                if (handler != null) handler();
            }
            for (int i = 0; i < inserted; i++)
            {
                CardInsertEventHandler handler = OnCardInserted;
                if (handler != null) handler();
            }
        }

        /// <summary>PC/SC calls; DWORD is 32-bit on Windows and native long in pcsc-lite.</summary>
        private static class Native
        {
            public const int SCARD_E_NO_READERS_AVAILABLE = unchecked((int)0x8010002E);

            private static readonly bool s_Windows = Environment.OSVersion.Platform == PlatformID.Win32NT;

            public static int LastError;

            public static int EstablishContext(out IntPtr context)
            {
                return s_Windows
                    ? Win.SCardEstablishContext((IntPtr)SCARD_SCOPE_SYSTEM, IntPtr.Zero, IntPtr.Zero, out context)
                    : Lite.SCardEstablishContext((IntPtr)SCARD_SCOPE_SYSTEM, IntPtr.Zero, IntPtr.Zero, out context);
            }

            public static void ReleaseContext(IntPtr context)
            {
                if (s_Windows) Win.SCardReleaseContext(context); else Lite.SCardReleaseContext(context);
            }

            public static string[] ListReaders(IntPtr context)
            {
                IntPtr size = IntPtr.Zero;
                LastError = s_Windows
                    ? Win.SCardListReadersA(context, null, null, ref size)
                    : Lite.SCardListReaders(context, null, null, ref size);
                if (LastError != 0)
                    return null;
                byte[] buffer = new byte[(int)(s_Windows ? (long)(uint)size.ToInt64() : size.ToInt64())];
                LastError = s_Windows
                    ? Win.SCardListReadersA(context, null, buffer, ref size)
                    : Lite.SCardListReaders(context, null, buffer, ref size);
                if (LastError != 0)
                    return null;
                return Encoding.UTF8.GetString(buffer).Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            }

            /// <summary>An array of SCARD_READERSTATE laid out by hand for both ABIs.</summary>
            public sealed class ReaderStates : IDisposable
            {
                private readonly int m_Dword = s_Windows ? 4 : IntPtr.Size;
                private readonly int m_Size;
                private readonly int m_Count;
                private readonly IntPtr m_Buffer;
                private readonly IntPtr[] m_Names;

                public ReaderStates(string[] readers)
                {
                    int atr = s_Windows ? 36 : 33;
                    int raw = 2 * IntPtr.Size + 3 * m_Dword + atr;
                    m_Size = (raw + IntPtr.Size - 1) / IntPtr.Size * IntPtr.Size;
                    m_Count = readers.Length;
                    m_Buffer = Marshal.AllocHGlobal(Math.Max(m_Size * m_Count, 1));
                    for (int i = 0; i < m_Size * m_Count; i++)
                        Marshal.WriteByte(m_Buffer, i, 0);
                    m_Names = new IntPtr[m_Count];
                    for (int i = 0; i < m_Count; i++)
                    {
                        m_Names[i] = Marshal.StringToHGlobalAnsi(readers[i]);
                        Marshal.WriteIntPtr(m_Buffer, i * m_Size, m_Names[i]);
                    }
                }

                public void SetCurrentState(int index, int state)
                {
                    WriteDword(index * m_Size + 2 * IntPtr.Size, state);
                }

                public int GetEventState(int index)
                {
                    int offset = index * m_Size + 2 * IntPtr.Size + m_Dword;
                    return m_Dword == 4 ? Marshal.ReadInt32(m_Buffer, offset) : (int)Marshal.ReadInt64(m_Buffer, offset);
                }

                public int GetStatusChange(IntPtr context, int timeout)
                {
                    return s_Windows
                        ? Win.SCardGetStatusChangeA(context, (IntPtr)timeout, m_Buffer, (IntPtr)m_Count)
                        : Lite.SCardGetStatusChange(context, (IntPtr)timeout, m_Buffer, (IntPtr)m_Count);
                }

                private void WriteDword(int offset, int value)
                {
                    if (m_Dword == 4) Marshal.WriteInt32(m_Buffer, offset, value);
                    else Marshal.WriteInt64(m_Buffer, offset, value);
                }

                public void Dispose()
                {
                    foreach (IntPtr name in m_Names)
                        Marshal.FreeHGlobal(name);
                    Marshal.FreeHGlobal(m_Buffer);
                }
            }

            private static class Win
            {
                [DllImport("winscard.dll")]
                public static extern int SCardEstablishContext(IntPtr scope, IntPtr r1, IntPtr r2, out IntPtr context);
                [DllImport("winscard.dll")]
                public static extern int SCardReleaseContext(IntPtr context);
                [DllImport("winscard.dll")]
                public static extern int SCardListReadersA(IntPtr context, byte[] groups, byte[] readers, ref IntPtr size);
                [DllImport("winscard.dll")]
                public static extern int SCardGetStatusChangeA(IntPtr context, IntPtr timeout, IntPtr states, IntPtr count);
            }

            private static class Lite
            {
                [DllImport("libpcsclite.so.1")]
                public static extern int SCardEstablishContext(IntPtr scope, IntPtr r1, IntPtr r2, out IntPtr context);
                [DllImport("libpcsclite.so.1")]
                public static extern int SCardReleaseContext(IntPtr context);
                [DllImport("libpcsclite.so.1")]
                public static extern int SCardListReaders(IntPtr context, byte[] groups, byte[] readers, ref IntPtr size);
                [DllImport("libpcsclite.so.1")]
                public static extern int SCardGetStatusChange(IntPtr context, IntPtr timeout, IntPtr states, IntPtr count);
            }
        }
    }
}
