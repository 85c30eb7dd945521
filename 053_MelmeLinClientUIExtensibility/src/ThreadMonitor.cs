/*
 * Runs a subclass's MonitorImpl repeatedly on one background thread, sleeping Timeout milliseconds
 * between passes. Start calls Initialize only on the first start, then launches the thread. Stop
 * aborts it, and the loop absorbs the abort so the thread simply ends. The _started flag is shared
 * with the power-event handler, which suspends the thread when the system sleeps and resumes it
 * after wake-up.
 */
using System;
using System.Threading;
using MelmeLin.Client.UI.Extensibility.Localization;
using SYRERIX.Common;
using log4net;
using Microsoft.Win32;

namespace MelmeLin.Client.UI.Extensibility
{
    public abstract class ThreadMonitor : IThreadMonitor
    {
        private int _timeout;
        private bool _started;
        private Thread _thread;
        private bool _initialized;

        protected abstract ILog Logger { get; }
        protected abstract void MonitorImpl(bool initialization);
        
        protected ThreadMonitor(int timeout)
        {
            _timeout = timeout;
            // A background thread, so a running monitor does not keep the process alive.
            _thread = new Thread(MonitorProc);
            _thread.IsBackground = true;
            // The handler is attached in the constructor, so power events arrive even before Start;
            // the handler ignores them while the monitor is not started.
            SystemEvents.PowerModeChanged += SystemEventsOnPowerModeChanged;
        }

        protected int Timeout
        {
            get { return _timeout; }
            // The loop reads the field at every sleep, so a new value applies from the next pause.
            set { _timeout = value; }
        }

        public void Start()
        {
            if (_started)
            {
                throw new Exception(Messages.ThreadMonitor_Already_started);
            }
            if (!_initialized)
            {
                // Initialize runs on the first Start only; a later Start after Stop skips it.
                Initialize();
                _initialized = true;
            }
            // A Thread object can be started only once, so a new one is created when the previous
            // one has already been started.
            if ((_thread.ThreadState & ThreadState.Unstarted) == 0)
            {
                _thread = new Thread(MonitorProc);
                _thread.IsBackground = true;
            }
            _thread.Start();
            Logger.Debug("Thread started");
            _started = true;
        }

        public void Stop()
        {
            if (!_started)
            {
                throw new Exception(Messages.ThreadMonitor_NotStarted);
            }
            // Abort raises ThreadAbortException inside MonitorProc, whose outer catch resets it so
            // the thread exits quietly.
            _thread.Abort();
            Logger.Debug("Thread aborted");
            _started = false;
        }

        protected virtual void Initialize()
        {
        }
        
        protected void Suspend()
        {
            if (!_started)
            {
                throw new Exception(Messages.ThreadMonitor_NotStarted);
            }
            _thread.Suspend();
        }

        protected void Resume()
        {
            if (!_started)
            {
                throw new Exception(Messages.ThreadMonitor_NotStarted);
            }
            _thread.Resume();
        }

        private void MonitorProc(object obj)
        {
            try
            {
                //первоначальная инициализация
                var first = true;
                while (true)
                {
                    try
                    {
                        // The first call gets true; the finally clears the flag even if that call
                        // throws, so every later call gets false.
                        MonitorImpl(first);
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Any other exception is logged and the loop continues, so one failing
                        // pass does not end monitoring.
                        Logger.Error("Connectivity monitor catch. Error:{0}", ex);
                    }
                    finally
                    {
                        if (first)
                        {
                            first = false;
                        }
                    }
                	Thread.Sleep(_timeout);
                }
            }
            catch (ThreadAbortException)
            {
                Logger.Debug("ThreadAbortException catched. Exit from trhead");
                // ResetAbort stops the runtime from rethrowing the abort at the end of this catch.
                Thread.ResetAbort();
            }
        }

        private void SystemEventsOnPowerModeChanged(object sender, PowerModeChangedEventArgs args)
        {
            Logger.DebugFormat("PowerModeChanged event handled. Mode: {0}", args.Mode);
            switch (args.Mode)
            {
                case PowerModes.Suspend:
                    if (_started)
                    {
                        Suspend();
                    }
                    break;
                case PowerModes.Resume:
                    // The handler waits three seconds, then resumes only when the thread is
                    // suspended or about to be, so a resume with no prior suspend does nothing.
                    Thread.Sleep(3000);
                    if (_started && (_thread.ThreadState & (ThreadState.Suspended | ThreadState.SuspendRequested)) != 0)
                    {
                        Resume();
                    }
                    break;
            }
        }
    }
}
