/*
 * Plain settings read by ProfileMonitor.HandleConfigBeforeStart: two timeouts and the schedule
 * interval.
 */
using System;

namespace MelmeLin.Client.Components
{
	internal class ProfileMonitorConfig
	{
		public TimeSpan WaitBeforeStartTimeout;

		public TimeSpan WaitTimeout;

		public int ScheduleInterval;
	}
}
