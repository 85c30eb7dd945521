/*
 * Runs a recurring update check on a monitor thread. Each cycle asks the event dispatcher for a
 * regular update check unless update notifications are disabled, then blocks on an auto-reset
 * event for up to the current timeout. SetTimeout changes that wait and signals the event, so a
 * pending wait ends at once and the next wait uses the new value.
 */
using System;
using System.Threading;
using MelmeLin.Client.ControlRemoteClient;
using log4net;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Client.UI.Extensibility
{
	[Trace]
	public class UpdateMonitor : ThreadMonitor
	{
		readonly ILog _logger;

		UpdateMonitorSettings _settings;
		/// <summary>
		/// Length of the wait that ends each check; it starts as the settings' Timeout read as
		/// seconds, so a setting of 30 gives a 30 s pause.
		/// </summary>
		TimeSpan _timeout;

		/// <summary>
		/// Auto-reset, so one Set releases one wait and then clears again.
		/// </summary>
		readonly AutoResetEvent _timeoutChangeEvent;

		// *******************************************************************
		public UpdateMonitor(UpdateMonitorSettings settings) : base(0)
		{
			_logger = LogManager.GetLogger(typeof(UpdateMonitor).Name);

			_settings = settings;
			_timeout = TimeSpan.FromSeconds(settings.Timeout);
			
			_timeoutChangeEvent = new AutoResetEvent(false);

			Logger.DebugFormat("Timeout: {0}", _timeout.TotalSeconds);
		}

		// *******************************************************************
		protected override ILog Logger
		{
			get { return _logger; }
		}

		// *******************************************************************
		protected override void MonitorImpl(bool initialization)
		{
			CheckUpdates();
		}

		/// <summary>
		/// Sets monitor timeout
		/// </summary>
		/// <param name="timeout">Timeout</param>
		public void SetTimeout(TimeSpan timeout)
		{
			_timeout = timeout;
			_timeoutChangeEvent.Set();
		}

		public void SetDefaultTimeout()
		{
			SetTimeout(TimeSpan.FromSeconds(_settings.Timeout));
			_timeoutChangeEvent.Set();
		}

		// *******************************************************************
		void CheckUpdates()
		{
			try
			{
				Logger.Debug("Connected to service: true");

				if (!CurrentContext.UpdateManager.DisableUpdateNotification)
					CurrentContext.EventDispatcher.DoRegularUpdateCheck();
				else
					Logger.DebugFormat(
						"Update notifications are disabled: waiting for {0}s...",
						_timeout.TotalSeconds
					);
			}
			catch (ThreadAbortException)
			{
				// A thread abort is passed on rather than logged, so the monitor thread can stop
				// instead of carrying on to the next wait.
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("UpdateMonitor catch. Error:{0}", ex);
			}

			// ждем, когда сработает таймаут или внешний сигнал
			// о том, что таймаут был изменен
			_timeoutChangeEvent.WaitOne(_timeout);
		}
	}
}
