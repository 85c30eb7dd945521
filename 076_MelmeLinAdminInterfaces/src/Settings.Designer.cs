namespace MelmeLin.Admin.Interfaces
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
	internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
		[global::System.Configuration.DefaultSettingValueAttribute("Data Source=(local);Initial Catalog=EAPDB;Integrated Security=True")]
		public string EAPDBConnectionString
		{
			get
			{
				return ((string)(this["EAPDBConnectionString"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
		[global::System.Configuration.DefaultSettingValueAttribute("Data Source=(local)\\sql2012;Initial Catalog=EAPDB_2;Integrated Security=True;Multi" +
			"pleActiveResultSets=True;Application Name=EntityFramework")]
		public string EAPDB_2ConnectionString
		{
			get
			{
				return ((string)(this["EAPDB_2ConnectionString"]));
			}
		}
	}
}
