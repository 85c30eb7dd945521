// Stand-in for SYRERIX.Common.Host.UnboundCompaundComponentWithEvents (SYRERIX framework, not in the
// tree): a component that owns child components and passes each life-cycle step on to them
// (in the order added; stopping runs in reverse order).
using System;
using System.Collections.Generic;
using log4net;
using SYRERIX.Common.Host.Components;
using SYRERIX.Common.Host.Interfaces;

namespace SYRERIX.Common.Host
{
    public abstract class UnboundCompaundComponentWithEvents : IComponentWithEvents
    {
        private readonly List<IComponent> m_Children = new List<IComponent>();
        private volatile EComponentStatus m_Status = EComponentStatus.cesConstructed;
        private ILog m_Logger;

        public abstract string Name { get; }

        /// <summary>Name under which the component is published; null when it is not.</summary>
        public virtual string PublishedAs
        {
            get { return null; }
        }

        public virtual IPerformanceCounted Counters
        {
            get { return null; }
        }

        public virtual IComponentConfig Config
        {
            get { return null; }
        }

        public virtual string[] Events
        {
            get
            {
                return new string[]
                {
                    Interfaces.Events.OnStarting, Interfaces.Events.OnStarted,
                    Interfaces.Events.OnStopping, Interfaces.Events.OnStopped,
                    Interfaces.Events.OnPausing, Interfaces.Events.OnPaused,
                    Interfaces.Events.OnContinuing, Interfaces.Events.OnContinued
                };
            }
        }

        public EComponentStatus Status
        {
            get { return m_Status; }
        }

        protected ILog Logger
        {
            get
            {
                if (m_Logger == null)
                    m_Logger = LogManager.GetLogger(Name ?? GetType().Name);
                return m_Logger;
            }
        }

        protected void SetStatus(EComponentStatus status)
        {
            m_Status = status;
        }

        /// <summary>Adds a child component.</summary>
        public void Add(IComponent child)
        {
            Helpers.CheckNull(child, "child");
            lock (m_Children)
            {
                if (!m_Children.Contains(child))
                    m_Children.Add(child);
            }
        }

        /// <summary>Removes all child components.</summary>
        public void RemoveAll()
        {
            lock (m_Children)
                m_Children.Clear();
        }

        private IComponent[] Children(bool reverse)
        {
            IComponent[] children;
            lock (m_Children)
                children = m_Children.ToArray();
            if (reverse)
                Array.Reverse(children);
            return children;
        }

        public virtual void Initialize()
        {
            foreach (IComponent child in Children(false))
                child.Initialize();
        }

        public virtual void Start()
        {
            foreach (IComponent child in Children(false))
                child.Start();
        }

        public virtual void Stop()
        {
            foreach (IComponent child in Children(true))
                child.Stop();
        }

        public virtual void Pause()
        {
            foreach (IComponent child in Children(false))
                child.Pause();
        }

        public virtual void Continue()
        {
            foreach (IComponent child in Children(false))
                child.Continue();
        }

        /// <summary>Shuts every child down; an error of one child is reported and the rest go on.</summary>
        public virtual void Shutdown()
        {
            foreach (IComponent child in Children(true))
            {
                try
                {
                    child.Shutdown();
                }
                catch (Exception e)
                {
                    FireError(e);
                }
            }
        }

        /// <summary>Writes the error to the log and to the monitoring engines.</summary>
        public void FireError(Exception error)
        {
            Logger.Error(error == null ? "Error" : error.Message, error);
            MonitoringEngine.Report(Name, error);
        }

        /// <summary>Writes an event to the log and to the monitoring engines.</summary>
        public void FireEvent(string evt, EEventType type, params object[] args)
        {
            string text = MonitoringEngine.FormatEvent(evt, args);
            Logger.Info(text);
            MonitoringEngine.Report(Name, text, type);
        }
    }
}
