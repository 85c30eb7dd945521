// Stand-in for SYRERIX.Common.Host.PerformanceCounted, IPerformanceCounted and CounterAttribute
// (SYRERIX framework, not in the tree): performance counters declared with [Counter] on a type.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SYRERIX.Common.Host
{
    public interface IPerformanceCounted
    {
        /// <summary>The counter with the name, or null when it is not declared or cannot be opened.</summary>
        PerformanceCounter GetCounter(string name);
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true, Inherited = true)]
    public class CounterAttribute : Attribute
    {
        public CounterAttribute(string name, string help, string category, string instance, PerformanceCounterType type)
        {
            Name = name;
            Help = help;
            Category = category;
            Instance = instance;
            Type = type;
        }

        public string Name { get; private set; }
        public string Help { get; private set; }
        public string Category { get; private set; }
        public string Instance { get; private set; }
        public PerformanceCounterType Type { get; private set; }
    }

    public class PerformanceCounted : IPerformanceCounted, IDisposable
    {
        private readonly Dictionary<string, CounterAttribute> m_Declared = new Dictionary<string, CounterAttribute>();
        private readonly Dictionary<string, PerformanceCounter> m_Counters = new Dictionary<string, PerformanceCounter>();

        /// <summary>Takes the counters declared with [Counter] on the type.</summary>
        public PerformanceCounted(Type declaringType)
        {
            Helpers.CheckNull(declaringType, "declaringType");
            foreach (CounterAttribute counter in declaringType.GetCustomAttributes(typeof(CounterAttribute), true))
                m_Declared[counter.Name] = counter;
        }

        public PerformanceCounter GetCounter(string name)
        {
            lock (m_Counters)
            {
                PerformanceCounter counter;
                if (m_Counters.TryGetValue(name, out counter))
                    return counter;

                CounterAttribute declared;
                if (!m_Declared.TryGetValue(name, out declared))
                    return null;
                try
                {
                    EnsureCategory(declared.Category);
                    counter = new PerformanceCounter(declared.Category, declared.Name,
                        declared.Instance ?? string.Empty, false);
                }
                catch (Exception)
                {
                    // No counter service here (or no right to create the category).
                    counter = null;
                }
                m_Counters[name] = counter;
                return counter;
            }
        }

        private void EnsureCategory(string category)
        {
            if (PerformanceCounterCategory.Exists(category))
                return;
            CounterCreationDataCollection data = new CounterCreationDataCollection();
            foreach (CounterAttribute declared in m_Declared.Values)
            {
                if (declared.Category == category)
                    data.Add(new CounterCreationData(declared.Name, declared.Help, declared.Type));
            }
            bool multiInstance = false;
            foreach (CounterAttribute declared in m_Declared.Values)
            {
                if (declared.Category == category && !string.IsNullOrEmpty(declared.Instance))
                    multiInstance = true;
            }
            PerformanceCounterCategory.Create(category, category,
                multiInstance ? PerformanceCounterCategoryType.MultiInstance : PerformanceCounterCategoryType.SingleInstance, data);
        }

        public void Dispose()
        {
            lock (m_Counters)
            {
                foreach (PerformanceCounter counter in m_Counters.Values)
                {
                    if (counter != null)
                        counter.Dispose();
                }
                m_Counters.Clear();
            }
        }
    }
}
