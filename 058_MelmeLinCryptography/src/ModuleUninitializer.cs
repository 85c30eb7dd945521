/*
 * Runs registered cleanup callbacks once the current application domain unloads or the process
 * exits. A single static instance is built by the static constructor and subscribes its own
 * handler to both runtime events. Callers register callbacks through AddHandler, which stores them
 * on the inherited stack. At unload, those callbacks are invoked from the top of the stack down,
 * so the last one added runs first. One static lock guards both registration and invocation.
 */
using System;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace MelmeLin.Cryptography
{
    internal class ModuleUninitializer : System.Collections.Stack
    {
        /// <summary>
        /// Shared by AddHandler and SingletonDomainUnload, so no callback can be pushed while the
        /// stack is being walked.
        /// </summary>
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool taken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref flag is set only when the lock is actually acquired, so the finally
                // block releases only a lock that was taken.
                Monitor.Enter(@lock, ref taken);
                // Prepares the callback ahead of time so it can run inside the constrained region
                // at unload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (taken)
                    Monitor.Exit(@lock);
            }
        }

        [SecurityCritical]
        [PrePrepareMethod()]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool taken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref taken);
                // Stack enumeration starts at the most recently pushed handler, so callbacks run
                // in reverse order of registration.
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
            finally
            {
                if (taken)
                    Monitor.Exit(@lock);
            }
        }
    }
}
