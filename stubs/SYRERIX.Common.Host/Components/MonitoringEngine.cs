// Stand-in for SYRERIX.Common.Host.Components.MonitoringEngine (SYRERIX framework, not in the tree):
// writes the service's events and errors to its event log, with one category per component. Under
// Mono the event log is Mono's (MONO_EVENTLOG_TYPE); where no log can be written, the entries stay
// in the components' log4net logs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using SYRERIX.Common.Host.Interfaces;

namespace SYRERIX.Common.Host.Components
{
    public class MonitoringEngine : IDisposable
    {
        private static readonly List<MonitoringEngine> s_Engines = new List<MonitoringEngine>();

        private readonly MonitoringEventLog m_EventLog;

        public MonitoringEngine(string logName, string source)
        {
            m_EventLog = new MonitoringEventLog(logName, source);
            lock (s_Engines)
                s_Engines.Add(this);
        }

        public MonitoringEventLog EventLog
        {
            get { return m_EventLog; }
        }

        public void Dispose()
        {
            lock (s_Engines)
                s_Engines.Remove(this);
            m_EventLog.Dispose();
        }

        internal static string FormatEvent(string evt, object[] args)
        {
            StringBuilder text = new StringBuilder(evt ?? string.Empty);
            if (args != null && args.Length > 0)
            {
                text.Append(':');
                foreach (object arg in args)
                    text.Append(' ').Append(arg);
            }
            return text.ToString();
        }

        internal static void Report(string component, string text, EEventType type)
        {
            foreach (MonitoringEngine engine in Engines())
                engine.m_EventLog.Write(component, text, EventLogEntryType.Information);
        }

        internal static void Report(string component, Exception error)
        {
            string text = error == null ? "Error" : error.ToString();
            foreach (MonitoringEngine engine in Engines())
                engine.m_EventLog.Write(component, text, EventLogEntryType.Error);
        }

        private static MonitoringEngine[] Engines()
        {
            lock (s_Engines)
                return s_Engines.ToArray();
        }
    }

    /// <summary>The event log of a monitoring engine, with its categories.</summary>
    public class MonitoringEventLog : IDisposable
    {
        private readonly Dictionary<string, short> m_Categories = new Dictionary<string, short>();
        private EventLog m_Log;

        internal MonitoringEventLog(string logName, string source)
        {
            try
            {
                if (!string.IsNullOrEmpty(logName) && !string.IsNullOrEmpty(source))
                {
                    if (!System.Diagnostics.EventLog.SourceExists(source))
                        System.Diagnostics.EventLog.CreateEventSource(source, logName);
                    m_Log = new EventLog(logName, ".", source);
                }
            }
            catch (Exception)
            {
                // No event log here (or no right to create the source).
                m_Log = null;
            }
        }

        /// <summary>Adds a category (a component name) with its ID.</summary>
        public void AddCategory(string name, short id)
        {
            lock (m_Categories)
                m_Categories[name] = id;
        }

        /// <summary>Removes a category; an unknown name is ignored.</summary>
        public void RemoveCategory(string name)
        {
            if (name == null)
                return;
            lock (m_Categories)
                m_Categories.Remove(name);
        }

        internal void Write(string component, string text, EventLogEntryType type)
        {
            EventLog log = m_Log;
            if (log == null)
                return;
            short category = 0;
            lock (m_Categories)
            {
                if (component != null)
                    m_Categories.TryGetValue(component, out category);
            }
            try
            {
                log.WriteEntry(text ?? string.Empty, type, 0, category);
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            EventLog log = m_Log;
            m_Log = null;
            if (log != null)
                log.Dispose();
        }
    }
}
