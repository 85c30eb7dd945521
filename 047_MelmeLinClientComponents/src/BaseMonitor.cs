using System;
using MelmeLin.Common;
using log4net;
using System.Threading;
using System.Diagnostics;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Client.Components
{
	internal class LogRecordEventArgs : EventArgs
	{
		public EventLogEntryType EntryType;
		public string Message;
	}

	[Trace]
	internal abstract class BaseMonitor
	{
		public event EventHandler<LogRecordEventArgs> NewLogRecord;
		protected readonly ILog Logger;

		protected BaseMonitor()
		{
			Logger = LogManager.GetLogger(GetType().Name);
		}

		public void Start()
		{
			Start(null);
		}

		public void Start(object arg)
		{
			// Reset first so a monitor stopped earlier can be started again.
			_needStop = false;

			if (arg != null)
				HandleConfigBeforeStart(arg);

			_thread = new Thread(ExecutionProc);
			_thread.IsBackground = true;
			Logger.Debug("Thread created");
			_thread.Start();
			Logger.Debug("Thread started");
		}

		protected virtual void HandleConfigBeforeStart(object o)
		{
		}

		public void Stop(int timeout = 15000)
		{
			// Volatile flag read by the loop once per iteration, so stopping can take up to a full
			// WaitTimeout plus the current Do() before the thread sees it.
			_needStop = true;

			if (_thread != null)
			{
				try
				{
					Logger.Debug("Lets wait before thread stop throw the Join() method");
					// Join returns false on timeout without throwing, so the thread may still be
					// running when _thread is cleared below; its loop then ends at the next check.
					_thread.Join(timeout);
					Logger.Debug("Join exited successfully");
				}
				catch (Exception ex)
				{
					Logger.Error("Join failed", ex);
					try
					{
						_thread.Abort();
					}
					catch (Exception exx)
					{
						Logger.Error("Abort failed", exx);
						throw;
					}
				}
			}
			_thread = null;
		}

		private void WaitBeforeStart()
		{
			TimeSpan time = WaitBeforeStartTimeout;
			Logger.DebugFormat("We should wait before start {0}", time);
			// Sleep ignores the stop flag, so Stop during this delay waits out the delay or the
			// join timeout.
			Thread.Sleep(time);
		}
		
		/// <summary>
		/// Runs on the worker thread. Do() failures are logged and the loop continues; the pause in
		/// finally runs after every iteration, including failed ones and early schedule checks.
		/// </summary>
		private void ExecutionProc(object obj)
		{
			try
			{
				WaitBeforeStart();
				while (true)
				{
					// A worker left running by a timed-out Stop is no longer _thread, so it ends here
					// even when Start has cleared the flag for a new worker.
					if (_needStop || _thread != Thread.CurrentThread)
						break;

					try
					{
						// если задан шедуллер (интервал времени, когда надо запускать),
						// то проверяем, может сейчас рано запускать
						if (_nextScheduledTime == null || (_nextScheduledTime.Value < DateTime.Now))
						{
							// либо шедуллер не задан, либо настало время запускаться
							Do();

							int? interval = ScheduleInterval;
							if (interval != null)
							{
								// рассчитываем время следующего запуска
								_nextScheduledTime = DateTime.Now.AddSeconds(ScheduleInterval.Value);
								Logger.DebugFormat("Next scheduled time: {0}", _nextScheduledTime);
							}
						}
						else
						{
							// ранновато еще запускать
							Logger.DebugFormat("Still waiting till {0}", _nextScheduledTime);
						}
					}
					catch (Exception ex)
					{
						Logger.Error("Iteration execution failed", ex);
					}
					finally
					{
						Logger.DebugFormat("Wait {0}. Bzzz.", WaitTimeout);
						Thread.Sleep(WaitTimeout);
					}
				}
			}
			catch (ThreadAbortException)
			{
			}
		}

		protected abstract void Do();
		protected abstract TimeSpan WaitTimeout { get; }
		protected virtual TimeSpan WaitBeforeStartTimeout { get { return new TimeSpan(0, 0, 00); } }
		
		/// <summary>
		/// Интервал вызова основного действия (в секундах)
		/// Если установлен - вызов процедуры Do() будет только когда настанет нужное время
		/// </summary>
		protected virtual int? ScheduleInterval { get { return null; } }

		private volatile bool _needStop;
		private Thread _thread;
		private DateTime? _nextScheduledTime;

		protected void OnNewLogRecord(EventLogEntryType entryType, string message)
		{
			var d = new LogRecordEventArgs {EntryType = entryType, Message = message};
			Helpers.RaiseEventSyncAndSafe(NewLogRecord, this, d);
		}
	}
}
