// Stand-in for SYRERIX.Common.Host.UnboundComponentWithEvents (SYRERIX framework, not in the tree): the
// base of a hosted component. The host drives Initialize/Start/Stop/Pause/Continue/Shutdown; the
// component does its work in the On* methods and reports errors through FireError.
using System;
using log4net;
using SYRERIX.Common.Host.Components;
using SYRERIX.Common.Host.Interfaces;

namespace SYRERIX.Common.Host
{
    public abstract class UnboundComponentWithEvents : IComponentWithEvents
    {
        private ILog m_Logger;
        private volatile EComponentStatus m_Status = EComponentStatus.cesConstructed;

        public abstract string Name { get; }

        public virtual IComponentConfig Config
        {
            get { return null; }
        }

        public virtual string[] Events
        {
            get { return new string[0]; }
        }

        /// <summary>The component's log, named after the component.</summary>
        public ILog Logger
        {
            get
            {
                if (m_Logger == null)
                    m_Logger = LogManager.GetLogger(Name ?? GetType().Name);
                return m_Logger;
            }
        }

        public EComponentStatus Status
        {
            get { return m_Status; }
        }

        public virtual void OnInitialize()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnContinue()
        {
        }

        public virtual void OnShutdown()
        {
        }

        public void Initialize()
        {
            OnInitialize();
            m_Status = EComponentStatus.cesInitialized;
        }

        public void Start()
        {
            m_Status = EComponentStatus.cesStarting;
            try
            {
                OnStart();
            }
            catch (Exception)
            {
                m_Status = EComponentStatus.Error;
                throw;
            }
            m_Status = EComponentStatus.cesStarted;
        }

        public void Stop()
        {
            if (m_Status != EComponentStatus.cesStarted && m_Status != EComponentStatus.cesPaused
                && m_Status != EComponentStatus.cesStarting && m_Status != EComponentStatus.Error)
                return;
            OnStop();
            m_Status = EComponentStatus.Stopped;
        }

        public void Pause()
        {
            if (m_Status != EComponentStatus.cesStarted)
                return;
            OnPause();
            m_Status = EComponentStatus.cesPaused;
        }

        public void Continue()
        {
            if (m_Status != EComponentStatus.cesPaused)
                return;
            OnContinue();
            m_Status = EComponentStatus.cesStarted;
        }

        public void Shutdown()
        {
            OnShutdown();
            m_Status = EComponentStatus.Stopped;
        }

        /// <summary>Writes the error to the component's log and to the monitoring engines.</summary>
        public void FireError(Exception error)
        {
            Logger.Error(error == null ? "Error" : error.Message, error);
            MonitoringEngine.Report(Name, error);
        }

        /// <summary>Writes an event of the component to its log and to the monitoring engines.</summary>
        protected void FireEvent(string evt, EEventType type, params object[] args)
        {
            string text = MonitoringEngine.FormatEvent(evt, args);
            Logger.Info(text);
            MonitoringEngine.Report(Name, text, type);
        }
    }
}
