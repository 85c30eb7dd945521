/*
 * Stores event handlers as a method plus a weak reference to the target, so subscribing does not
 * keep the subscriber alive. Add splits a multicast delegate into single entries, and Remove
 * deletes one matching entry for each delegate. Raise removes entries whose target has been
 * collected and copies the list under the lock. It then invokes the copy by reflection outside the
 * lock, so handlers can add or remove subscribers during a raise.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MelmeLin.Common
{
    /// <summary>
    /// An event that does not keep its subscribers alive: a handler whose object has been
    /// collected is dropped on the next Raise. Handlers of static methods are kept.
    /// </summary>
    public class FastSmartWeakEvent<T> where T : class
    {
        private readonly List<Entry> m_Entries = new List<Entry>();

        public FastSmartWeakEvent()
        {
            // The type constraint allows any class, so the delegate requirement is checked here;
            // the casts to Delegate in Add and Remove depend on it.
            if (!typeof(Delegate).IsAssignableFrom(typeof(T)))
                throw new ArgumentException(typeof(T).Name + " is not a delegate type.");
        }

        public void Add(T handler)
        {
            if (handler == null)
                return;
            lock (m_Entries)
            {
                foreach (Delegate d in ((Delegate)(object)handler).GetInvocationList())
                    m_Entries.Add(new Entry(d));
            }
        }

        public void Remove(T handler)
        {
            if (handler == null)
                return;
            lock (m_Entries)
            {
                foreach (Delegate d in ((Delegate)(object)handler).GetInvocationList())
                {
                    // An entry matches on the same method and the same target object; only the
                    // first match is removed, so a handler added twice has to be removed twice.
                    int index = m_Entries.FindIndex(e => e.Method == d.Method && ReferenceEquals(e.Target, d.Target));
                    if (index >= 0)
                        m_Entries.RemoveAt(index);
                }
            }
        }

        public void Raise(object sender, EventArgs e)
        {
            List<Entry> entries;
            lock (m_Entries)
            {
                m_Entries.RemoveAll(entry => entry.IsDead);
                entries = new List<Entry>(m_Entries);
            }
            foreach (Entry entry in entries)
            {
                // Copying the target into a local holds it strongly, so it can't be collected
                // between the null check and the call.
                object target = entry.Target;
                // Exactly sender and e are passed, so T must take two compatible parameters; a
                // handler's exception surfaces wrapped in TargetInvocationException and skips the
                // remaining handlers.
                if (target != null || entry.Method.IsStatic)
                    entry.Method.Invoke(target, new[] { sender, e });
            }
        }

        private sealed class Entry
        {
            private readonly WeakReference m_Target;

            public Entry(Delegate d)
            {
                Method = d.Method;
                // A target referenced only by this event, such as a lambda's closure, can be
                // collected at any time and its handler then disappears.
                if (d.Target != null)
                    m_Target = new WeakReference(d.Target);
            }

            public MethodInfo Method { get; private set; }

            public object Target
            {
                get { return m_Target == null ? null : m_Target.Target; }
            }

            public bool IsDead
            {
                // Static handlers have no weak reference, so they are never treated as dead and
                // never pruned.
                get { return m_Target != null && !m_Target.IsAlive; }
            }
        }
    }
}
