/*
 * Runs an action over and over on one long-running background task, gated by three manual-reset
 * events. Each cycle waits for EnableEvent, which SwitchMode sets when the mode leaves Disabled,
 * runs the action, waits for PauseEvent, which Resume sets, and then sleeps for the timeout of the
 * current mode. Stop can end the loop at any of these waits, and on exit every event and flag is
 * reset so Run can be called again. TwoPeriodicExecutor adds a Fast mode with its own interval.
 * SyncObject guards the mode, the intervals and the running flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelmeLin.Client.UI.Extensibility.TokenInventory.PeriodicExecutor
{
    public class PeriodicExecutor : IPeriodicExecutor
    {
        /// <summary>
        /// Sleep length in milliseconds, used only in Normal mode by the base GetTimeout.
        /// </summary>
        private int _interval;

        protected PeriodicMode Mode;

        protected bool IsRunning;

        /// <summary>
        /// Signaled while the mode is anything but Disabled; the loop blocks on it before each run
        /// of the action.
        /// </summary>
        protected ManualResetEvent EnableEvent = new ManualResetEvent(false);

        protected ManualResetEvent StopEvent = new ManualResetEvent(false);

        /// <summary>
        /// Requires a Resume after every run of the action before the loop goes on to sleep and run
        /// again.
        /// </summary>
        protected ManualResetEvent PauseEvent = new ManualResetEvent(false);

        protected object SyncObject = new object();

        public PeriodicExecutor(int interval)
        {
            _interval = interval;
            Mode = PeriodicMode.Disabled;
            IsRunning = false;
        }

        /// <summary>
        /// Only a move into or out of Disabled touches EnableEvent; for example Normal to Fast only
        /// changes Mode, which GetTimeout reads after the next Resume.
        /// </summary>
        public void SwitchMode(PeriodicMode mode)
        {
            lock (SyncObject)
            {
                if (Mode == PeriodicMode.Disabled && mode != PeriodicMode.Disabled)
                {
                    EnableEvent.Set();
                }

                if (Mode != PeriodicMode.Disabled && mode == PeriodicMode.Disabled)
                {
                    EnableEvent.Reset();
                }

                Mode = mode;
            }
        }

        public virtual void Reconfigure<T>(T settings) where T : PeriodicExecutorSettings
        {
            lock (SyncObject)
            {
                // The new interval takes effect at the next GetTimeout call, so an ongoing sleep
                // keeps its old length.
                _interval = settings.Interval;
            }
        }

        /// <summary>
        /// The flag is set under the lock before the task starts, so only one loop runs at a
        /// time. A null action is ignored.
        /// </summary>
        public void Run(Action action)
        {
            lock (SyncObject)
            {
                if (IsRunning || action == null)
                {
                    return;
                }

                IsRunning = true;
            }

            // LongRunning asks for a dedicated thread, because the loop spends most of its life
            // blocked on waits.
            Task.Factory.StartNew(() => RunImpl(action), TaskCreationOptions.LongRunning);
        }

        public void Stop()
        {
            // The loop only notices this between waits. During Thread.Sleep it notices only after
            // the sleep ends.
            StopEvent.Set();
        }

        public void Resume()
        {
            PauseEvent.Set();
        }

        protected virtual void RunImpl(Action action)
        {
            try
            {
                // WaitOne(0) polls the event without blocking.
                while (!StopEvent.WaitOne(0))
                {
                    WaitHandle.WaitAny(new WaitHandle[] { EnableEvent, StopEvent });
                    // WaitAny can return for EnableEvent while StopEvent is also set, so the stop
                    // is checked again before acting.
                    if (StopEvent.WaitOne(0))
                    {
                        return;
                    }

                    action();

                    // A Resume that came while the action was running has already set PauseEvent,
                    // so this wait then passes at once.
                    WaitHandle.WaitAny(new WaitHandle[] { PauseEvent, StopEvent });
                    if (StopEvent.WaitOne(0))
                    {
                        return;
                    }

                    // Resetting here makes the next cycle wait for a fresh Resume.
                    PauseEvent.Reset();
                    var timeout = GetTimeout();
                    if (timeout != Timeout.Infinite)
                    {
                        // For example Normal with an interval of 5000 sleeps 5 s before returning
                        // to the EnableEvent wait; in Disabled the loop skips the sleep and blocks
                        // on EnableEvent instead.
                        Thread.Sleep(timeout);
                    }
                }
            }
            finally
            {
                // Every event is reset on exit so a later Run starts out disabled and not stopped.
                // The mode is set to Disabled to match the reset EnableEvent.
                lock (SyncObject)
                {
                    EnableEvent.Reset();
                    Mode = PeriodicMode.Disabled;
                    PauseEvent.Reset();
                    StopEvent.Reset();
                    IsRunning = false;
                }
            }
        }

        /// <summary>
        /// -1 is Timeout.Infinite: in any mode but Normal the loop skips the sleep.
        /// </summary>
        protected virtual int GetTimeout()
        {
            lock (SyncObject)
            {
                if (Mode == PeriodicMode.Normal)
                {
                    return _interval;
                }

                return -1;
            }
        }
    }

    public class PeriodicExecutorSettings
    {
        public int Interval { get; set; }
    }

    public class TwoPeriodicExecutor : PeriodicExecutor
    {
        protected TwoPeriodicExecutorSettings Settings;

        public TwoPeriodicExecutor(TwoPeriodicExecutorSettings settings)
            : base(settings.Interval)
        {
            Settings = settings;
            // The base constructor already set these values, so these lines change nothing.
            Mode = PeriodicMode.Disabled;
            IsRunning = false;
        }

        public override void Reconfigure<T>(T settings)
        {
            lock (SyncObject)
            {
                // Any settings object other than TwoPeriodicExecutorSettings throws, even though
                // the base method accepts any PeriodicExecutorSettings.
                var twoSettings = settings as TwoPeriodicExecutorSettings;
                if (twoSettings == null)
                {
                    throw new Exception("Need TwoPeriodicExecutorSettings value");
                }

                // Values are copied into the Settings object held since construction; the base
                // _interval is left as it was, which does not matter because this class's
                // GetTimeout reads Settings instead.
                Settings.FastInterval = twoSettings.FastInterval;
                Settings.Interval = settings.Interval;
            }
        }

        protected override int GetTimeout()
        {
            lock (SyncObject)
            {
                // For example FastInterval 1000 and Interval 60000 give a 1 s sleep in Fast, a 60
                // s sleep in Normal and no sleep in Disabled.
                if (Mode == PeriodicMode.Fast)
                {
                    return Settings.FastInterval;
                }

                if (Mode == PeriodicMode.Normal)
                {
                    return Settings.Interval;
                }

                return -1;
            }
        }
    }

    public class TwoPeriodicExecutorSettings : PeriodicExecutorSettings
    {
        public int FastInterval { get; set; }
    }
}
