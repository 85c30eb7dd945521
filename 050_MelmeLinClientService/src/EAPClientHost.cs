using System;
using System.ComponentModel;
using System.Configuration;
using Microsoft.Win32;
using MelmeLin.Client.Components;
using MelmeLin.Common;
using MelmeLin.Components;
using SYRERIX.Common.Host;
using SYRERIX.Common.Host.Components;
using SYRERIX.Common.Host.Interfaces;

namespace MelmeLin.Client.Service
{
	// The components, not the namespaces of their resources (MelmeLin.Client.Dispatcher etc.).
	using Dispatcher = MelmeLin.Client.Components.Dispatcher;
	using NotificationStore = MelmeLin.Client.Components.NotificationStore;
	using TransportManager = MelmeLin.Client.Components.TransportManager;
	// Written for this build: the constructor half of EAPClientHost, which no file held. It builds
	// the command context with the service's objects and components, in the order their
	// constructors look each other up.
	internal partial class EAPClientHost
	{
		/// <summary>Имя файла конфигурации хоста (рядом со сборкой HostConfigManager).</summary>
		public const string cHostConfigFileName = "ClientStsHostConfig.xml";

		/// <summary>Точка расширения, плагины которой загружает служба.</summary>
		public const string cExtensionPoint = "ClientService";

		/// <summary>Раздел реестра HKLM с настройками компонент экземпляра службы.</summary>
		public const string cRegistryRoot = "SOFTWARE\\Aladdin\\Enterprise Application Platform Client";

		public EAPClientHost(HostService service)
		{
			m_Service = service;
			m_IsAutoStart = !service.Debug;
			m_Monitor = new MonitoringEngine(EventLogName, "JMS Client Log");
			m_Counters = new PerformanceCounted(GetType());

			CommandContext context = new CommandContext(this);
			m_Context = context;

			// Settings of every component: HKLM\<root>\<instance>\<component>, with the values of
			// the program's .exe.config (appSettings "<component>.<property>") where the registry
			// holds none.
			ISettingsStorage storage = new ConfigFileSettingsStorage(
				new RegistryStorage(Registry.LocalMachine, cRegistryRoot + "\\" + InstanceName));
			ConfigManager configManager = new ConfigManager(storage);
			context.Add("RegistryStorage", storage);
			context.Add(configManager);
			m_Config = new ClientServiceConfig(configManager);

			// The notification store reads its folder from the host config in its constructor.
			HostConfigManagerComponent hostConfigManager = new HostConfigManagerComponent(cHostConfigFileName);
			hostConfigManager.LoadConfiguration();
			context.Add(hostConfigManager);
			context.Add(new ExtensionManager(cExtensionPoint));

			context.Add(new TransportManager(context, configManager, storage));
			context.Add(new NotificationStore(context));
			context.Add(new BusinessLogic());
			context.Add(new Dispatcher(context, configManager));
			context.Add(new ControlManager(context, configManager, storage));
		}

		IServiceConfig SYRERIX.Common.Host.IService.Config
		{
			get { return m_Config; }
		}

		/// <summary>
		/// Settings kept in the registry storage; a value the registry does not hold is taken from
		/// appSettings "&lt;component&gt;.&lt;property&gt;" of the program's configuration file.
		/// </summary>
		private class ConfigFileSettingsStorage : ISettingsStorage
		{
			private readonly ISettingsStorage m_Storage;

			public ConfigFileSettingsStorage(ISettingsStorage storage)
			{
				m_Storage = storage;
			}

			public event PropertyChangedEventHandler PropertyChanged
			{
				add { m_Storage.PropertyChanged += value; }
				remove { m_Storage.PropertyChanged -= value; }
			}

			public object this[string component, string property, object defaultValue]
			{
				get
				{
					object value = m_Storage[component, property];
					if (value == null)
						value = ConfigurationManager.AppSettings[component + "." + property];
					return value ?? defaultValue;
				}
			}

			public object this[string component, string property]
			{
				get { return this[component, property, null]; }
				set { m_Storage[component, property] = value; }
			}
		}
	}
}
