// Stand-in for the SYRERIX host's command context (SYRERIX framework, not in the tree): the registry of
// a service's components and service objects, through which they find each other.
using System;
using System.Collections.Generic;
using SYRERIX.Common.Host.Interfaces;

namespace SYRERIX.Common.Host.Components
{
    public class CommandContext : ICommandContext
    {
        private readonly ICompaundService m_Service;
        private readonly List<KeyValuePair<string, object>> m_Items = new List<KeyValuePair<string, object>>();

        public CommandContext(ICompaundService service)
        {
            Helpers.CheckNull(service, "service");
            m_Service = service;
        }

        /// <summary>Registers a component or service object.</summary>
        public void Add(object item)
        {
            Add(null, item);
        }

        /// <summary>Registers a component or service object under a name.</summary>
        public void Add(string name, object item)
        {
            Helpers.CheckNull(item, "item");
            lock (m_Items)
                m_Items.Add(new KeyValuePair<string, object>(name, item));
        }

        public T GetComponent<T>()
        {
            lock (m_Items)
            {
                foreach (KeyValuePair<string, object> item in m_Items)
                {
                    if (item.Value is T)
                        return (T)item.Value;
                }
            }
            return default(T);
        }

        public T GetComponent<T>(string name)
        {
            lock (m_Items)
            {
                foreach (KeyValuePair<string, object> item in m_Items)
                {
                    IComponent component = item.Value as IComponent;
                    bool named = string.Equals(item.Key, name, StringComparison.Ordinal)
                        || (item.Key == null && component != null && component.Name == name);
                    if (named && item.Value is T)
                        return (T)item.Value;
                }
            }
            return default(T);
        }

        public IComponent[] GetComponents()
        {
            List<IComponent> components = new List<IComponent>();
            lock (m_Items)
            {
                foreach (KeyValuePair<string, object> item in m_Items)
                {
                    IComponent component = item.Value as IComponent;
                    if (component != null && !ReferenceEquals(component, m_Service.Host) && !components.Contains(component))
                        components.Add(component);
                }
            }
            return components.ToArray();
        }

        public string InstanceName
        {
            get { return m_Service.InstanceName; }
        }

        public string EventLogName
        {
            get { return m_Service.EventLogName; }
        }

        public IComponent Host
        {
            get { return m_Service.Host; }
        }

        public IService Service
        {
            get { return m_Service.Service; }
        }

        public EComponentStatus Status
        {
            get { return m_Service.Status; }
        }
    }
}
