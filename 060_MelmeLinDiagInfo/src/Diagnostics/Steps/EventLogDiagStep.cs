/*
 * Copies each Windows event log listed in the application's diagnostic config into an .evtx file
 * in the step's output folder, adding one sub-result per configured log. Execute walks the config
 * entries. It records blank entries as skips, and it turns an exception from any single log into
 * an error sub-result so the other logs still run. The per-log method first exports through the
 * managed EventLogSession API with the entry's query. On PlatformNotSupportedException it checks
 * the registry and falls back to the advapi32 backup functions declared at the end of the class.
 */
namespace MelmeLin.DiagInfo.Diagnostics.Steps
{
	using System;
	using System.Diagnostics.Eventing.Reader;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Runtime.InteropServices;
	using MelmeLin.DiagInfo.Diagnostics.Interfaces;
	using SYRERIX.Common;
	using log4net;
	using Microsoft.Win32;

	/// <summary>
	/// Класс для сбора логов Windows
	/// </summary>
	internal class EventLogDiagStep : DiagStepBase, IDiagStep
	{
		/// <summary>
		/// Логгер
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(EventLogDiagStep).Name);

		protected override string StepDirName => CommonStrings.EventLogDiagStep_StepDirName;

		/// <summary>
		/// Создает экземпляр класса <see cref="EventLogDiagStep"/>
		/// </summary>
		/// <param name="appInfo">Информация об устанавливаемом приложении</param>
		/// <param name="rootDirectory">Базовая папка для сбора файлов</param>
		public EventLogDiagStep(InstalledAppInfo appInfo, string rootDirectory)
			: base(appInfo, rootDirectory)
		{
		}

		/// <summary>
		/// Наименование шага
		/// </summary>
		public string Name => Localization.Diagnostics.EventLogDiagStep_Name;

		/// <summary>
		/// Выполняет диагностику
		/// </summary>
		/// <returns>Результат диагностики</returns>
		public DiagStepResult Execute()
		{
			var result = new DiagStepResult(
				this.Name);

			try
			{
				Logger.DebugFormat("EventLogConfig count:{0}", this.AppInfo.DiagAppConfig.EventLogs.Length);
				// If EventLogs is null, reading Length above throws, and the outer catch reports
				// that as a step error.
				foreach (var item in this.AppInfo.DiagAppConfig.EventLogs)
				{
					// An entry that is null or has no log name becomes a skip, not an error.
					if (item == null || string.IsNullOrEmpty(item.LogName))
					{
						result.AddSubResult(
							new SkipSubResult(
								Localization.Diagnostics.EventLogDiagStep_Execute_EventLogNameNotDefined_Error));
						continue;
					}

					// This per-entry catch stops one failing log from aborting the remaining
					// entries, and its message names the failing log.
					try
					{
						var subResult = this.GetEvetLogImpl(item);
						result.AddSubResult(subResult);
					}
					catch (Exception ex)
					{
						Logger.Error(ex);
						result.AddSubResult(
							new ErrorSubResult(
							string.Format(
								Localization.Diagnostics.EventLogDiagStep_Execute_EventLogCopy_Error,
								item.LogName),
							ex));
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				result.AddSubResult(
						new ErrorSubResult(
					string.Format(
						Localization.Diagnostics.EventLogDiagStep_Execute_Step_Error,
						this.Name),
					ex));
			}

			return result;
		}

		/// <summary>
		/// Выполняет диагностику журнала событий
		/// </summary>
		/// <param name="item">Конфигурация журнала событий</param>
		/// <returns>Результат диагностики</returns>
		private SubResult GetEvetLogImpl(EventLogConfig item)
		{
			Helpers.CheckNull(item, nameof(EventLogConfig));
			Helpers.CheckNullOrEmpty(item.LogName, "EventLogConfig.LogName");
			// The query is required because the export call uses it as the event filter.
			Helpers.CheckNullOrEmpty(item.Query, "EventLogConfig.Query");

			var destinationDirectory = this.CreateDestinationDir();
			// The output file is named after the log, e.g. "Application" becomes Application.evtx.
			// Slashes in channel names are replaced so the file stays in the destination folder.
			var destinationFileName = Path.Combine(destinationDirectory, item.LogName.Replace('/', '_') + ".evtx");

			Logger.DebugFormat("Destinationfile name: '{0}'", destinationFileName);

			// BackupEventLog fails when the target file already exists, so a file left from an
			// earlier run is removed first.
			if (File.Exists(destinationFileName))
			{
				Logger.DebugFormat("File exists, so deleting...");
				File.Delete(destinationFileName);
			}

			try
			{
				using (var eventLogSession = new EventLogSession())
				{
					// Names are compared case-insensitively, and a log that is not present on this
					// machine gives a skip rather than an error.
					if (!eventLogSession
						.GetLogNames()
						.Any(x => x.Equals(item.LogName, StringComparison.InvariantCultureIgnoreCase)))
					{
						return new SkipSubResult(
							string.Format(
								Localization.Diagnostics.EventLogDiagStep_Execute_EventLogNotFound_Error,
								item.LogName));
					}

					// The log is exported together with its display messages rendered in the
					// invariant culture, and the true argument tells the export to tolerate query
					// errors.
					eventLogSession.ExportLogAndMessages(
						item.LogName,
						PathType.LogName,
						item.Query,
						destinationFileName,
						true,
						CultureInfo.InvariantCulture);

					return new SuccessSubResult(
							string.Format(
								Localization.Diagnostics.EventLogDiagStep_Execute_EventLogCopy_Success,
								item.LogName));
				}
			}
			catch (PlatformNotSupportedException ex)
			{
				// In this fallback, only classic logs registered under the eventlog service key
				// can be opened, and the configured query is not applied, so the whole log is
				// backed up.
				Logger.Error("Error at ExportLog by .NET API", ex);
				using (var eventLogKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\eventlog"))
				{
					var subKeys = eventLogKey == null ? null : eventLogKey.GetSubKeyNames();
					if (subKeys == null || !subKeys.Any(x => x.Equals(item.LogName, StringComparison.InvariantCultureIgnoreCase)))
					{
						return new SkipSubResult(
							string.Format(
								Localization.Diagnostics.EventLogDiagStep_Execute_EventLogNotFound_Error,
								item.LogName));
					}
				}

				// A null server name opens the log on the local machine, and a zero handle means
				// the open failed.
				var handler = OpenEventLog(
					null,
					item.LogName);
				if (handler != IntPtr.Zero)
				{
					if (BackupEventLog(handler, destinationFileName))
					{
						var res = CloseEventLog(handler);
						// The close result is only logged and does not affect the sub-result.
						Logger.DebugFormat("EventLog closed: '{0}'", res);

						return new SuccessSubResult(
							string.Format(
								Localization.Diagnostics.EventLogDiagStep_Execute_EventLogCopy_Success,
								item.LogName));
					}
					else
					{
						// Both exceptions carry the Win32 error code in hex and reach Execute's
						// per-entry catch, which turns them into error sub-results.
						throw new Exception(
							string.Format(
								Localization.Diagnostics.EventLogDiagStep_Execute_EventLogBackup_Error,
								Marshal.GetLastWin32Error().ToString("X")));
					}
				}
				else
				{
					throw new Exception(
						string.Format(
							Localization.Diagnostics.EventLogDiagStep_Execute_EventLogOpen_Error,
							Marshal.GetLastWin32Error().ToString("X")));
				}
			}
		}

		#region WINAPI

		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error read each call's failure code, and the two
		/// names are marshaled as ANSI strings.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern IntPtr OpenEventLog(
				[MarshalAs(UnmanagedType.LPStr)]string lpUNCServerName,
				[MarshalAs(UnmanagedType.LPStr)]string lpSourceName);

		/// <summary>
		/// CharSet.Auto makes this call bind to the Unicode BackupEventLogW on Windows NT-based
		/// systems.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool BackupEventLog(IntPtr hEventLog, string backupFile);

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool CloseEventLog(IntPtr hEventLog);

		#endregion
	}
}
