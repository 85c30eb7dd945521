/*
 * Sends pending notifications from a local store to the server in batches and deletes from the
 * store the ones the server has dealt with. Settings arrive through HandleConfigBeforeStart and
 * are exposed as the wait timeouts and the batch size. Each Do call reads one batch, pushes it
 * through the transport proxy, and removes either the whole batch or, after a partial-acceptance
 * fault, only a leading part of it. Failures are logged, and general errors also raise one log
 * record per distinct message.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using MelmeLin.Client.Dispatcher.Localization;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common;
using MelmeLin.Common.Exceptions;
using MelmeLin.Transport;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;
using ExceptionHelper = SYRERIX.Common.UI.ExceptionHelper;

namespace MelmeLin.Client.Components
{
	[Trace]
	internal class NotificationMonitor : BaseMonitor
	{
		private readonly ITransportManager _transportManager;

		private readonly INotificationStore _notificationStore;

		private TimeSpan _waitTimeout;

		private TimeSpan _waitBeforeStartTimeout;

		/// <summary>
		/// Largest number of notifications requested from the store per Do call.
		/// </summary>
		private int _partSize;

		/// <summary>
		/// Message of the last general error passed to OnNewLogRecord, so the same message in
		/// consecutive failures is raised only once.
		/// </summary>
		private string _lastExceptionText;

		public NotificationMonitor(ITransportManager transportManager, INotificationStore notificationStore)
		{
			SYRERIX.Common.Helpers.CheckNull((object)transportManager, "TransportManager");
			SYRERIX.Common.Helpers.CheckNull((object)notificationStore, "NotificationStore");
			_transportManager = transportManager;
			_notificationStore = notificationStore;
		}

		protected override void HandleConfigBeforeStart(object o)
		{
			// A config of any other type, or null, is ignored and the previous values stay, which
			// are zero for fields never set.
			NotificationMonitorConfig notificationMonitorConfig = o as NotificationMonitorConfig;
			if (notificationMonitorConfig != null)
			{
				_waitTimeout = notificationMonitorConfig.WaitTimeout;
				_waitBeforeStartTimeout = notificationMonitorConfig.WaitBeforeStartTimeout;
				_partSize = notificationMonitorConfig.PartSize;
			}
		}

		protected override void Do()
		{
			Notification[] notifications = _notificationStore.GetNotifications(_partSize);
			if (notifications != null && notifications.Length != 0)
			{
				Logger.DebugFormat("There are {0} notifications to send", notifications.Length);
				try
				{
					try
					{
						Logger.DebugFormat("We want send {0} notifications. Dump id's: {1}", notifications.Length, string.Join(", ", notifications.Select((Notification n) => n.Type.ToString()).ToArray()));
						// With no proxy, nothing is sent or removed, and the batch stays in the
						// store for a later call.
						if (_transportManager.Proxy == null)
						{
							return;
						}
						_transportManager.Proxy.AddClientNotifications(notifications);
						Logger.Debug("All notifications sent");
					}
					catch (FaultException<EAPExceptionDetail> ex)
					{
						EAPExceptionDetail detail = ex.Detail;
						if (detail.Code == EAPException.E_EAP_ACCEPT_OPERATION_NOTIFICATION_ERROR)
						{
							Logger.Warn("Client notifications is not fully accepted");
							string text = string.Format(Messages.NOTIFICATIONS_SEND_ERROR_N, detail.Arg, detail.Message);
							OnNewLogRecord(EventLogEntryType.Warning, text);
							if (detail.Arg == null)
							{
								throw new Exception("E_EAP_ACCEPT_OPERATION_NOTIFICATION_ERROR detected but exception args list is emplty..");
							}
							// Arg is unboxed to int as the index of the last accepted
							// notification. For example, with five sent and Arg 2 the first three
							// are removed, with Arg 0 only the first is removed, and with Arg 5 or
							// more the whole batch is removed after a warning.
							int num = (int)detail.Arg;
							Logger.DebugFormat("Index of last successfully accepted notification is {0}", num);
							if (notifications.Any())
							{
								if (num == 0)
								{
									notifications = new Notification[1]
									{
										notifications.First()
									};
									Logger.Debug("First notification sending failed. Remove it from storage");
								}
								else if (num < notifications.Length)
								{
									notifications = notifications.Take(num + 1).ToArray();
								}
								else
								{
									Logger.Warn("Server returns incorrect notification index in EAPExceptionDetail");
								}
							}
						}
						else
						{
							throw;
						}
					}
					// Reached after a full send or a handled partial acceptance; any exception
					// raised earlier skips it, so those notifications are offered again.
					_notificationStore.RemoveNotifications(notifications);
					Logger.DebugFormat("There are {0} notifications removed from store. Dump: {1}", notifications.Length, string.Join(", ", notifications.ToList().Select((Notification n) => n.Type.ToString())
						.ToArray()));
				}
				catch (EAPException ex2)
				{
					if (ex2.ID == EAPException.E_EAP_CLIENT_CONN_ERROR)
					{
						Logger.Error("Unable to connect to EAP server", ex2);
					}
					else
					{
						Logger.Error("An EAPException occurred", ex2);
					}
				}
				catch (Exception ex3)
				{
					Logger.Error("An general error", ex3);
					string exceptionMessage = ExceptionHelper.GetExceptionMessage(ex3);
					if (_lastExceptionText != exceptionMessage)
					{
						OnNewLogRecord(EventLogEntryType.Error, string.Format(Messages.NOTIFICATIONS_SEND_ERROR_COMMON, exceptionMessage));
						_lastExceptionText = exceptionMessage;
					}
				}
			}
			else
			{
				Logger.Debug("No notifications found to send");
			}
		}

		protected override TimeSpan WaitTimeout
		{
			get
			{
				return _waitTimeout;
			}
		}

		protected override TimeSpan WaitBeforeStartTimeout
		{
			get
			{
				return _waitBeforeStartTimeout;
			}
		}
	}
}
