/*
 * Starts the client as a Windows service or a console process. Main hooks logging for unhandled
 * exceptions, configures log4net and the culture, builds a HostService, parses the command line,
 * attaches an EAPClientHost as its component and runs it. EAPClientHost is a compound component
 * that starts in two phases: the first adds the components its command context lists, registers
 * its config and event-log categories, and initializes them; the second starts them on a
 * background thread that Stop waits for. Power events pause and resume the host, keeping the
 * status it had in m_eLastStatus. ClientServiceConfig gives the host's config the same name as the
 * host.
 */
using System;
using log4net;
using System.Reflection;
using SYRERIX.Common;
using System.Threading;
using SYRERIX.Common.Host;
using System.Configuration;
using ITC = SYRERIX.Common;
using EAPCommon = MelmeLin.Common;
using System.Globalization;
using MelmeLin.Client.Components;
using ITC_ICOMPONENTx = SYRERIX.Common.Host.Interfaces.IComponentWithEvents;
using System.Runtime.Remoting.Services;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel;
using SYRERIX.Common.Host.Interfaces;

namespace MelmeLin.Client.Service
{
	// The components, not the namespaces of their resources (MelmeLin.Client.Dispatcher etc.).
	using Dispatcher = MelmeLin.Client.Components.Dispatcher;
	using NotificationStore = MelmeLin.Client.Components.NotificationStore;
	using TransportManager = MelmeLin.Client.Components.TransportManager;

	#region ClientServiceProgram
	public class ClientServiceProgram
	{
		static ILog logger = LogManager.GetLogger(typeof(ClientServiceProgram).Name);

		static void Main(string[] args)
		{
			// Hooked before anything else so that an exception escaping any thread of the process
			// is written to the log before the runtime ends the process.
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

			EAPCommon.Helpers.ConfigureLog4Net();

			// Both spellings of the registry path go to the helper. The culture it returns is set
			// as both the UI and the formatting culture of this thread before the first log line
			// is written.
			CultureInfo cult = EAPCommon.Helpers.GetCultureNameFromRegistry(
				"Software\\Aladdin\\Enterprise Application Platform Client",
				"SOFTWARE\\Aladdin\\Enterprise Application Platform Client");
			EAPCommon.Helpers.SetCurrentUICulture(cult);
			EAPCommon.Helpers.SetCurrentCulture(cult);

			logger.Info("ClientServiceProgram::Main () >>>");
			try
			{
				string strCaption = String.Format("EAP Client Service v{0} (c) Contoso 2012-{1}",
					SYRERIX.Common.AssemblyHelper.GetVersion(Assembly.GetExecutingAssembly()).ToString(), DateTime.Now.Year);
				logger.Info(strCaption);

				logger.Info("Creating ClientHost object");
				HostService clientHost = new HostService();
				logger.Info("Initializing ClientHost object");
				clientHost.Caption = "EAP Client Service";
				clientHost.Copyright = strCaption;
				clientHost.Usage = "Usage: MelmeLin.Client.Service.exe instance=<instance name> [debug=<false|true>]";
				// These defaults are set before ParseArgs, so the command line (its form is given
				// by Usage) is parsed against an already named host.
				clientHost.ServiceName = "EAPClientSvc";
				clientHost.InstanceName = "Default";

				logger.Info("Parsing arguments");
				logger.InfoFormat("Nargs:{0}", args.Length);
				// Each raw argument is logged, so a failed start can be traced back to the command
				// line that caused it.
				foreach (string sArg in args)
				{
					logger.Info(sArg);
				}
				clientHost.ParseArgs(args);

				logger.Info("Creating EAPClientHost object");
				clientHost.Component = new EAPClientHost(clientHost);

				logger.Info("Running the EAPClientHost");
				// Any exception from setup or from Run is caught below, logged and printed to the
				// console, and Main then returns normally.
				clientHost.Run();
			}
			catch (Exception e)
			{
				logger.ErrorFormat("Exception caught: {0}", e.Message);
				Console.WriteLine(e.Message);
			}
		}

		private static void CurrentDomain_UnhandledException(object sender,
			UnhandledExceptionEventArgs e)
		{
			// need to pass e.ExceptionObject, not e.Exception, so inner exceptions can be logged
			logger.Error("AppDomain Error: ", (Exception)e.ExceptionObject);
		}
	}
	#endregion ClientServiceProgram

	#region EAPClientHost

	internal partial class EAPClientHost : 
		UnboundCompaundComponentWithEvents,
		SYRERIX.Common.Host.Interfaces.ICompaundService,
		ITrackingHandler, IPowerEventHandler,
		SYRERIX.Common.Host.IService
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(EAPClientHost).Name);
		/// <summary>
		/// Returned by Name here and by ClientServiceConfig.Name, so the host and its config share
		/// one name.
		/// </summary>
		public static string cName = "ClientService";
		/// <summary>
		/// Status saved by BackupState before a power-event pause. RestoreState continues the host
		/// only when this value is cesStarted, and ResetState sets it back to cesInitialized.
		/// </summary>
		SYRERIX.Common.Host.EComponentStatus m_eLastStatus;
		HostService m_Service;
		ClientServiceConfig m_Config;

		#region ИД компонент службы
		/// <summary>
		/// Event-log category ids. Id 1 is this service's own category through
		/// EVENTLOG_CATEGORY_ID; the other ids are registered against component names in
		/// Start(true).
		/// </summary>
		public const short EAP_CATID_SERVICE = 1;
		public const short EAP_CATID_CONFIGMANAGER = 2;
		public const short EAP_CATID_CONTROLMANAGER = 3;
		public const short EAP_CATID_DISPATCHER = 4;
		public const short EAP_CATID_NOTIFICATIONSTORE = 7;
		public const short EAP_CATID_TRANSPORTMANAGER = 8;
		#endregion ИД компонент службы

		protected short EVENTLOG_CATEGORY_ID { get { return EAP_CATID_SERVICE; } }
		SYRERIX.Common.Host.Components.MonitoringEngine m_Monitor;
		ICommandContext m_Context;
		PerformanceCounted m_Counters;

		private bool m_IsAutoStart;

		#region FatalError_Handler
		/// <summary>
		/// Host returns this object, so Host.Stop() runs Stop(false), which leaves the status at
		/// cesInitialized. The status is then forced to cesConstructed, a state AsyncStart also
		/// accepts for running base.Start again.
		/// </summary>
		private void FatalError_Handler(SYRERIX.Common.Host.Interfaces.IComponent Source, Exception x)
		{
			Host.Stop();
			Status = EComponentStatus.cesConstructed;
		}


		#endregion

		#region InternalStop
		/// <summary>
		///  Остановка службы. Если параметр равен true, то компонент оболочки службы
		///  будет очищен
		/// </summary>
		/// 
		private void InternalStop(bool bShutdown)
		{
			// With bShutdown, the whole component set is torn down: categories are removed,
			// children are dropped and the monitor is disposed, so only a new Start(true) can
			// rebuild it. Without it, base.Stop runs only from the constructed, started or paused
			// states, and an initialized or starting host is left as it is.
			if (bShutdown)
			{
				base.Shutdown();
				foreach (SYRERIX.Common.Host.Interfaces.IComponent component in m_Context.GetComponents())
				{
					m_Monitor.EventLog.RemoveCategory(component.Name);
				}
				RemoveAll();
				m_Monitor.Dispose();
			}
			else
			{
				if (Status == EComponentStatus.cesConstructed ||
					Status == EComponentStatus.cesStarted ||
					Status == EComponentStatus.cesPaused)
				{
					base.Stop();
				}
			}

			// A full collection and a wait for finalizers run on both paths, so objects released
			// by the stopped components are finalized before the method returns.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
		#endregion

		/// <summary>
		/// Carries the host and the flag into the new thread, because the thread start delegate
		/// takes no arguments.
		/// </summary>
		internal class AsyncStartContext
		{
			public EAPClientHost ClientHost;
			public bool bStartup;

			public void ThreadProc()
			{
				ClientHost.AsyncStart(bStartup);
			}
		}

		string m_Version;

		/// <summary>
		/// Read from the assembly on first use and cached. The value is sent with every lifecycle
		/// event.
		/// </summary>
		private string Version
		{
			get
			{
				if (string.IsNullOrEmpty(m_Version))
				{
					m_Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				}
				return m_Version;
			}
		}

		public override string Name
		{
			get { return cName; }
		}

		public override string PublishedAs
		{
			get { return null; }
		}

		public override IPerformanceCounted Counters
		{
			get { return m_Counters; }
		}

		public override SYRERIX.Common.Host.Interfaces.IComponentConfig Config
		{
			get { return m_Config; }
		}

		/// <summary>
		/// Runs both phases in order: Start(true) builds and initializes the component set on this
		/// thread, and Start(false) hands the actual start to a background thread.
		/// </summary>
		public override void Initialize()
		{
			Start(true);
			Start(false);
		}

		public override void Start()
		{
			Start(false);
		}

		/// <summary>
		/// Each phase fires OnStarting. In the startup phase, a failure in setup or initialization
		/// fires the error, sets cesConstructed, runs a full InternalStop(true) and rethrows. In
		/// the other phase, failure to launch the thread is reported but not rethrown.
		/// </summary>
		public void Start(bool bStartup)
		{
			try
			{
				FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnStarting, SYRERIX.Common.Host.Interfaces.EEventType.etService, new object[] { Name, Version });

				// Re-reads appSettings from the config file on every call, so edits made since the
				// last start are seen.
				System.Configuration.ConfigurationManager.RefreshSection("appSettings");
				// Setup is skipped when the host is already started or paused, so a repeated
				// startup call does not add the components a second time.
				if ((Status != EComponentStatus.cesStarted 
					&& Status != EComponentStatus.cesPaused) 
					&& bStartup)
				{
					SYRERIX.Common.Host.Interfaces.IComponent[] Configs = m_Context.GetComponents();
					SYRERIX.Common.Host.Components.ConfigManager configMgr = m_Context.GetComponent<SYRERIX.Common.Host.Interfaces.IConfigManager>() as SYRERIX.Common.Host.Components.ConfigManager;
					foreach (SYRERIX.Common.Host.Interfaces.IComponent component in Configs)
					{
						Add(component);
					}

					configMgr.AddConfig(Config, m_Context.GetComponent<SYRERIX.Common.Host.Interfaces.ISettingsStorage>("RegistryStorage"));

					m_Monitor.EventLog.AddCategory("ConfigurationManager", EAP_CATID_CONFIGMANAGER);
					m_Monitor.EventLog.AddCategory(ControlManager.c_Name, EAP_CATID_CONTROLMANAGER);
					m_Monitor.EventLog.AddCategory(Dispatcher.c_Name, EAP_CATID_DISPATCHER);
					m_Monitor.EventLog.AddCategory(NotificationStore.c_Name, EAP_CATID_NOTIFICATIONSTORE);
					m_Monitor.EventLog.AddCategory(TransportManager.c_Name, EAP_CATID_TRANSPORTMANAGER);


					// An empty id is replaced with a new lower-case GUID in braces, in the form
					// {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}, and kept on the config.
					if (m_Config.ID == "")
					{
						m_Config.ID = "{" + Guid.NewGuid().ToString().ToLower() + "}";
					}
				}
			}
			catch (Exception e)
			{
				FireError(e);
				Status = EComponentStatus.cesConstructed;
				InternalStop(true);
				throw;
			}

			try
			{
				if (bStartup)
				{
					base.Initialize();
					Status = EComponentStatus.cesInitialized;
				}
			}
			catch (Exception e)
			{
				FireError(e);
				Status = EComponentStatus.cesConstructed;
				InternalStop(true);
				throw;
			}

			if (!bStartup)
			{
				try
				{
					AsyncStartContext startContext = new AsyncStartContext();
					startContext.ClientHost = this;
					startContext.bStartup = bStartup;
					// The event is reset before the thread starts, so a Stop that waits on it
					// blocks until this run of AsyncStart signals it.
					m_EndedEvent.Reset();
					m_StartingThread = new Thread(startContext.ThreadProc);
					m_StartingThread.Start();
				}
				catch (Exception e)
				{
					FireError(e);
					Status = EComponentStatus.cesConstructed;
					InternalStop(true);
				}
			}
		}

		private Thread m_StartingThread = null;
		/// <summary>
		/// Set by AsyncStart on every exit path. Being an AutoResetEvent, it is cleared again by
		/// the single WaitOne in Stop.
		/// </summary>
		private AutoResetEvent m_EndedEvent = new AutoResetEvent(false);

		/// <summary>
		/// Runs on the starting thread. Only from cesInitialized or cesConstructed does it move
		/// through cesStarting to cesStarted; from any other status it just fires OnStarted. An
		/// interrupt or abort ends it silently. Any other error is reported, the status is set to
		/// cesConstructed and InternalStop(false) stops the components, with any error from that
		/// swallowed.
		/// </summary>
		public void AsyncStart(bool bStartup)
		{
			try
			{
				if ((Status == EComponentStatus.cesInitialized) || (Status == EComponentStatus.cesConstructed))
				{
					Status = EComponentStatus.cesStarting;
					base.Start();
					Status = EComponentStatus.cesStarted;
				}

				GC.Collect();
				GC.WaitForPendingFinalizers();
				FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnStarted, SYRERIX.Common.Host.Interfaces.EEventType.etService, new object[] { Name, Version });
			}
			catch (System.Threading.ThreadInterruptedException)
			{
			}
			catch (System.Threading.ThreadAbortException)
			{
			}
			catch (Exception e)
			{
				try
				{
					FireError(e);
					Status = EComponentStatus.cesConstructed;
					InternalStop(false);
				}
				catch
				{
				}
			}
			finally
			{
				m_EndedEvent.Set();
			}
		}

		public override void Shutdown()
		{
			Stop(true);
		}

		public override void Stop()
		{
			Stop(false);
		}

		/// <summary>
		/// Waits for a live starting thread to finish first, so stopping does not overlap
		/// base.Start. The status ends at cesInitialized even after a shutdown. A
		/// ThreadAbortException is swallowed here, while other errors are fired and rethrown.
		/// </summary>
		public void Stop(bool bShutdown)
		{
			try
			{
				FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnStopping, SYRERIX.Common.Host.Interfaces.EEventType.etService, new object[] { Name, Version });

				if (m_StartingThread != null && m_StartingThread.IsAlive)
				{
					m_EndedEvent.WaitOne();
					m_StartingThread = null;
				}

				InternalStop(bShutdown);
				Status = EComponentStatus.cesInitialized;
				FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnStopped, SYRERIX.Common.Host.Interfaces.EEventType.etService, new object[] { Name, Version });
			}
			catch (Exception x)
			{
				if (!(x is System.Threading.ThreadAbortException))
				{
					FireError(x);
					throw;
				}
			}
		}

		/// <summary>
		/// Acts only on a started host. Continue below acts only on a paused one, so calls made in
		/// any other state return without firing events.
		/// </summary>
		public override void Pause()
		{
			if (Status != EComponentStatus.cesStarted)
				return;

			try
			{
				FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnPausing, SYRERIX.Common.Host.Interfaces.EEventType.etService, new object[] { Name, Version });
				base.Pause();
				Status = EComponentStatus.cesPaused;
				GC.Collect();
				FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnPaused, SYRERIX.Common.Host.Interfaces.EEventType.etService, new object[] { Name, Version });
			}
			catch (Exception e)
			{
				FireError(e);
				throw;
			}
		}

		public override void Continue()
		{
			if (Status != EComponentStatus.cesPaused)
				return;

			try
			{
				FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnContinuing, SYRERIX.Common.Host.Interfaces.EEventType.etService, new object[] { Name, Version });
				base.Continue();
				Status = EComponentStatus.cesStarted;
				FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnContinued, SYRERIX.Common.Host.Interfaces.EEventType.etService, new object[] { Name, Version });
			}
			catch (Exception e)
			{
				FireError(e);
				throw;
			}
		}

		/// <summary>
		/// Base events plus the seven power events that the handlers below fire.
		/// </summary>
		public override string[] Events
		{
			get
			{
				List<string> lstEvents = new List<string>();
				lstEvents.AddRange(base.Events);
				lstEvents.AddRange(new string[]{SYRERIX.Common.Host.Interfaces.Events.OnBattery,
												SYRERIX.Common.Host.Interfaces.Events.OnAC,
												SYRERIX.Common.Host.Interfaces.Events.OnBatteryLow,
												SYRERIX.Common.Host.Interfaces.Events.OnQuerySuspendDenied,
												SYRERIX.Common.Host.Interfaces.Events.OnResumeAutomatic,
												SYRERIX.Common.Host.Interfaces.Events.OnResumeCritical,
												SYRERIX.Common.Host.Interfaces.Events.OnSuspend,
				                                       });
				return lstEvents.ToArray();
			}
		}

		/// <summary>
		/// Writes go through base.SetStatus rather than a field of this class.
		/// </summary>
		public EComponentStatus Status
		{
			get { return base.Status; }
			set { base.SetStatus(value); }
		}

		public string InstanceName { get { return m_Service.InstanceName; } }

		public string EventLogName { get { return "JMSClient"; } }

		/// <summary>
		/// Host and Service both return this object, so calls made through them reach this class's
		/// own overrides.
		/// </summary>
		public SYRERIX.Common.Host.Interfaces.IComponent Host
		{
			get { return this; }
		}

		public SYRERIX.Common.Host.IService Service
		{
			get { return this; }
		}

		#region ITrackingHandler
		/// <summary>
		/// Remoting tracking callbacks only write a trace line, using Name as the category.
		/// </summary>
		public void DisconnectedObject(object obj)
		{
			Trace.WriteLine(string.Format("Object has disconnected its proxy: {0}", obj), Name);
		}

		public void UnmarshaledObject(object obj, ObjRef or)
		{
			Trace.WriteLine(string.Format("Object has been unmarshalled: {0}", obj), Name);
		}

		public void MarshaledObject(object obj, ObjRef or)
		{
			Trace.WriteLine(string.Format("Object has been marshalled: {0}", obj), Name);
		}
		#endregion ITrackingHandler

		#region IPowerEventHandler
		/// <summary>
		/// Backs up on a low battery whatever the config says, unlike OnBattery.
		/// </summary>
		public void OnBatteryLow()
		{
			FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnBatteryLow, SYRERIX.Common.Host.Interfaces.EEventType.etLog);

			BackupState();
		}

		public void OnBattery()
		{
			FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnBattery, SYRERIX.Common.Host.Interfaces.EEventType.etLog);
			// Only epebSuspend pauses the host; epebContinue and any other value leave it running.
			EOnPowerEventBehaviour eBatteryAction = m_Config.OnBatteryAction;
			switch (eBatteryAction)
			{
				case EOnPowerEventBehaviour.epebContinue:
					break;
				case EOnPowerEventBehaviour.epebSuspend:
					BackupState();
					break;
			}
		}

		/// <summary>
		/// Returning to mains power continues the host only if BackupState had paused it from
		/// cesStarted.
		/// </summary>
		public void OnAC()
		{
			FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnAC, SYRERIX.Common.Host.Interfaces.EEventType.etLog);

			RestoreState();
		}

		/// <summary>
		/// Suspend is refused only when the host is started and the config disallows it. For
		/// example, a paused host with EnableSuspend false still returns true.
		/// </summary>
		public bool IsSuspendEnabled()
		{
			bool bIsStarted = Status == EComponentStatus.cesStarted;
			bool bIsAllowed = m_Config.EnableSuspend;
			if (bIsStarted && !bIsAllowed)
			{
				FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnQuerySuspendDenied, SYRERIX.Common.Host.Interfaces.EEventType.etLog);
				return false;
			}
			return true;
		}

		/// <summary>
		/// After a critical resume, the saved status is cleared and the component set is shut down
		/// fully and rebuilt by Start(true); Start(true) does not itself launch the starting
		/// thread. An automatic resume restores the saved state, and eprtSuspended does nothing.
		/// </summary>
		public void OnResume(EPowerResumeType Type)
		{
			switch (Type)
			{
				case EPowerResumeType.eprtCritical:
					FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnResumeCritical, SYRERIX.Common.Host.Interfaces.EEventType.etLog, m_eLastStatus);
					
					ResetState();
					Stop(true);
					Start(true);
					break;
				case EPowerResumeType.eprtAutomatic:
					FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnResumeAutomatic, SYRERIX.Common.Host.Interfaces.EEventType.etService, m_eLastStatus);

					RestoreState();
					break;
				case EPowerResumeType.eprtSuspended:
					break;
			}
		}

		public void OnSuspend()
		{
			FireEvent(SYRERIX.Common.Host.Interfaces.Events.OnSuspend, SYRERIX.Common.Host.Interfaces.EEventType.etService);

			BackupState();
		}

		public void OnSuspendDenied()
		{
			// Так обрабатывать недопустимо, т.к. событие может быть получено в следующем сообщении
		}
		#endregion IPowerEventHandler

		#region IService
		/// <summary>
		/// In debug mode both names come back empty instead of the service names.
		/// </summary>
		public string ServiceName { get { return m_Service.Debug ? "" : m_Service.ServiceName; } }
		public string ServiceDisplayName { get { return m_Service.Debug ? "" : ("EAP Client Service - " + InstanceName); } }

		bool SYRERIX.Common.Host.IService.Debug { get { return m_Service.Debug; } }
		bool SYRERIX.Common.Host.IService.IsAutoStart { get { return m_IsAutoStart; } }
		#endregion IService

		#region Backup/Restore state

		/// <summary>
		/// Only a started host has its status saved and is paused. In any other state m_eLastStatus
		/// keeps its previous value, so a second power event while paused changes nothing.
		/// </summary>
		protected void BackupState()
		{
			switch (Status)
			{
				case EComponentStatus.cesStarted:
					// Скопировать состояние компонента
					m_eLastStatus = Status;
					// Остановить выполнение компонента
					Pause();
					break;
				case EComponentStatus.cesInitialized:
				case EComponentStatus.cesPaused:
				default:
					return;
			}
		}

		/// <summary>
		/// ResetState always runs afterwards, so a second AC event after one restore does not call
		/// Continue again.
		/// </summary>
		protected void RestoreState()
		{
			switch (m_eLastStatus)
			{
				case EComponentStatus.cesStarted:
					// Источник питания изменен на "от сети"
					// и работа прервана переходом в спящий
					// режим => Восстановить выполнение компонента
					Continue();
					break;
				case EComponentStatus.cesInitialized:
				case EComponentStatus.cesPaused:
				default:
					break;
			}
			ResetState();
		}

		#endregion Backup/Restore state

		protected void ResetState()
		{
			m_eLastStatus = EComponentStatus.cesInitialized;
		}
	}
	#endregion EAPClientHost

	#region ClientServiceConfig
	/// <summary>
	/// ClassInterfaceType.None keeps COM from generating a class interface for this type, so COM
	/// callers reach it only through its interfaces.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	internal class ClientServiceConfig : SYRERIX.Common.Host.Components.ServiceConfig
	{
		public static string cCfgStandAlone = "StandAlone";

		public ClientServiceConfig(SYRERIX.Common.Host.Interfaces.IConfigManager configManager) : base(configManager) { }

		/// <summary>
		/// Uses the host's name, so the config matches the component it was registered for in
		/// Start(true).
		/// </summary>
		public override string Name { get { return EAPClientHost.cName; } }

	}
	#endregion ClientServiceConfig
}
