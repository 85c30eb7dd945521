/*
 * Holds the updater's latest progress in a single WCF service instance, which clients read through
 * EventServiceClient using the UpdateProgress data contract. PublishProgress stores each update,
 * and when an update asks for a retry it blocks until a client calls SetLastActionRetryFlag, then
 * returns that answer. StartService must run before clients connect.
 */
using log4net;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;

namespace MelmeLin.Client.Updater
{
	/// <summary>
	/// Single mode lets ServiceHost take this existing instance, so every call shares _progress,
	/// _retry and the event.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	public class EventService : IEventService
	{
		private ServiceHost serviceHost;
		private UpdateProgress _progress;
		private bool _retry;

		private readonly object _lock = new object();
		/// <summary>
		/// Auto-reset, so each Set releases one waiting PublishProgress call.
		/// </summary>
		private readonly AutoResetEvent _retryEvent = new AutoResetEvent(false);

		private static readonly ILog Logger = LogManager.GetLogger("Updater");

		public UpdateProgress GetUpdateProgress()
		{
			lock (_lock)
			{
				return _progress;
			}
		}

		public void SetLastActionRetryFlag(bool retry)
		{
			lock (_lock)
			{
				_retry = retry;
				_retryEvent.Set();
			}
		}

		public bool PublishProgress(UpdateProgress progress)
		{
			Logger.DebugFormat("PublishProgress: Message={0}, Exception={1}", progress.Message, progress.Exception);
			lock (_lock)
			{
				_progress = progress;
				if (progress.Retry)
				{
					// The answer defaults to false until a client replies.
					_retry = false;
				}
			}
			if (progress.Retry)
			{
				// Waits outside the lock so SetLastActionRetryFlag can acquire it and signal; the
				// wait has no timeout.
				_retryEvent.WaitOne();
				return _retry;
			}
			return false;
		}

		public void StartService()
		{
			// The endpoint (address and binding) comes from the <services> section of the
			// updater's config file.
			serviceHost = new ServiceHost(this);
			serviceHost.Open();
		}

		public void StopService()
		{
			try
			{
				// Close errors are swallowed so stopping never throws.
				serviceHost.Close();
			}
			catch { }
		}
	}

	public class EventServiceClient : ClientBase<IEventService>
	{
		/// <summary>
		/// "EventService" names the client endpoint configuration.
		/// </summary>
		public EventServiceClient() :
			base("EventService")
		{
		}

		public UpdateProgress GetUpdateProgress()
		{
			return Channel.GetUpdateProgress();
		}

		public void SetLastActionRetryFlag(bool retry)
		{
			Channel.SetLastActionRetryFlag(retry);
		}
	}

	[DataContract]
	public class UpdateProgress : EventArgs
	{
		[DataMember]
		public string Id { get; set; }

		[DataMember]
		public string Message { get; set; }

		[DataMember]
		public string Exception { get; set; }

		[DataMember]
		public bool Finished { get; set; }

		[DataMember]
		public bool Retry { get; set; }

		public UpdateProgress()
		{
			Finished = false;
			// Gives each progress instance a distinct Id.
			Id = Guid.NewGuid().ToString();
		}

		public UpdateProgress(string message)
			: this()
		{
			Message = message;
			Finished = false;
		}

		public UpdateProgress(string message, Exception exception, bool retry = false)
			: this()
		{
			Message = message;
			Exception = exception != null ? exception.Message : null;
			Retry = retry;
			// A retry prompt is not final: retry true gives Finished false.
			Finished = !retry;
		}

		public UpdateProgress(string message, string exception, bool retry = false)
			: this()
		{
			Message = message;
			Exception = exception;
			Retry = retry;
			Finished = !retry;
		}

		public UpdateProgress(string message, bool finished)
			: this()
		{
			Message = message;
			Finished = finished;
		}
	}
}
