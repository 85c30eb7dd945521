/*
 * Plain settings read by NotificationMonitor.HandleConfigBeforeStart: two timeouts and the batch
 * size.
 */
using System;

namespace MelmeLin.Client.Components
{
	internal class NotificationMonitorConfig
	{
		public TimeSpan WaitBeforeStartTimeout;

		public TimeSpan WaitTimeout;

		public int PartSize;
	}
}
