/*
 * Each Do call pulls the workstation's profiles from the server through the transport proxy,
 * writes them to the debug log, and hands them to the profile store. Timeouts and a schedule
 * interval come from a ProfileMonitorConfig passed to HandleConfigBeforeStart. A security fault
 * whose code says the account cache is not initialized is rethrown as an exception with a
 * localized message; other failures also propagate out of Do unchanged.
 */
using System;
using System.ServiceModel;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.Dispatcher.Localization;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common;
using MelmeLin.Common.Exceptions;

namespace MelmeLin.Client.Components
{
	internal class ProfileMonitor : BaseMonitor
	{
		private readonly ITransportManager _transportManager;

		private readonly IProfileStore _profileStore;

		private TimeSpan _waitTimeout;

		private TimeSpan _waitBeforeStartTimeout;

		private int _scheduleInterval;

		public ProfileMonitor(ITransportManager transportManager, IProfileStore profileStore)
		{
			SYRERIX.Common.Helpers.CheckNull((object)transportManager, "TransportManager");
			SYRERIX.Common.Helpers.CheckNull((object)profileStore, "ProfileStore");
			_transportManager = transportManager;
			_profileStore = profileStore;
		}

		protected override void HandleConfigBeforeStart(object o)
		{
			ProfileMonitorConfig profileMonitorConfig = o as ProfileMonitorConfig;
			if (profileMonitorConfig != null)
			{
				_waitTimeout = profileMonitorConfig.WaitTimeout;
				_waitBeforeStartTimeout = profileMonitorConfig.WaitBeforeStartTimeout;
				_scheduleInterval = profileMonitorConfig.ScheduleInterval;
			}
		}

		protected override void Do()
		{
			try
			{
				// With no proxy the call ends without touching the store.
				if (_transportManager.Proxy == null)
				{
					return;
				}

				Profile[] workstationProfiles = _transportManager.Proxy.GetWorkstationProfiles();
				DumpProfiles(workstationProfiles);
				_profileStore.UpdateProfiles(workstationProfiles);
			}
			catch (FaultException<ClientSecurityExceptionDetail> ex)
			{
				// The fault detail is read in its EAPExceptionDetail form so its Code can be
				// compared with the AccountMgrException codes.
				EAPExceptionDetail detail = ex.Detail;
				if (detail.Code == AccountMgrException.E_EAP_AM_CACHE_NOT_INITIALIZED || detail.Code == AccountMgrException.E_EAP_AM_CACHE_NOT_INITIALIZED_MOUNT_CS)
				{
					throw new Exception(Messages.ProfileMonitor_CacheNotReady, ex);
				}
				throw;
			}
		}

		private void DumpProfiles(Profile[] profiles)
		{
			Logger.Debug("==> Workstation profiles dump");
			try
			{
				Logger.DebugFormat("\t{0} profiles received", profiles.Length);
				// Profiles are numbered from 1 in the log while the array is read from index 0;
				// the finally block writes the closing marker even if logging a profile throws.
				for (int i = 1; i <= profiles.Length; i++)
				{
					Profile profile = profiles[i - 1];
					Logger.DebugFormat("\tProfile {0}. Id:{3}, Code:{1}, Name:{2}", i, profile.Code, profile.Name, profile.Id);
					foreach (ProfileValue item in profile.ValuesObj)
					{
						Logger.DebugFormat("\t\t Code: {0}, ValueType: {1}, Value: {2}", item.Code, item.ValueType, item.Value);
					}
				}
			}
			finally
			{
				Logger.Debug("==< Workstation profiles dump");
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

		protected override int? ScheduleInterval
		{
			get
			{
				// Always has a value, since the configured int is converted; it is 0 if no config
				// was applied.
				return _scheduleInterval;
			}
		}
	}
}
