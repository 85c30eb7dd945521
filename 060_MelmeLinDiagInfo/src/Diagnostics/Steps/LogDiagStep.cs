namespace MelmeLin.DiagInfo.Diagnostics.Steps
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;
	using MelmeLin.DiagInfo.Diagnostics.Interfaces;
	using log4net;

	/// <summary>
	/// Класс для сбора папок с логами продукта
	/// </summary>
	internal class LogDiagStep : DiagStepBase, IDiagStep
	{
		/// <summary>
		/// Логгер
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(LogDiagStep).Name);

		protected override string StepDirName => CommonStrings.LogDiagStep_StepDirName;

		/// <summary>
		/// Создает экземпляр <see cref="LogDiagStep"/>
		/// </summary>
		/// <param name="appInfo">Информация об установленном приложении</param>
		/// <param name="rootDirectory">Корневая папка с результатами диагностики</param>
		public LogDiagStep(InstalledAppInfo appInfo, string rootDirectory)
			: base(appInfo, rootDirectory)
		{
		}

		/// <summary>
		/// Наименование шага
		/// </summary>
		public string Name => Localization.Diagnostics.LogDiagStep_Name;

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
				var destinationDirectory = this.CreateDestinationDir();
				var folders = this.GetLogFolders();

				// Each folder goes to its own numbered subfolder, e.g. "2_Logs", since several
				// configured folders may share a name.
				for (var index = 0; index < folders.Count; index++)
				{
					var folder = folders[index];
					if (!Directory.Exists(folder))
					{
						result.AddSubResult(
							new SkipSubResult(
								string.Format(Localization.Diagnostics.LogDiagStep_Execute_FolderNotFound_Error, folder)));
						continue;
					}

					var destination = Path.Combine(destinationDirectory, $"{index + 1}_{new DirectoryInfo(folder).Name}");
					try
					{
						CopyDirectory(folder, destination);
						result.AddSubResult(
							new SuccessSubResult(
								string.Format(Localization.Diagnostics.LogDiagStep_Execute_FolderSuccessfullyCopied, folder, destination)));
					}
					catch (Exception ex)
					{
						Logger.Error(ex);
						TryDumpIOException(ex, Logger);
						result.AddSubResult(
							new ErrorSubResult(
								string.Format(Localization.Diagnostics.LogDiagStep_Execute_FolderNotCopied_Error, folder, ex.Message),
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
							Localization.Diagnostics.LogDiagStep_Execute_Step_Error,
							this.Name),
						ex));
			}

			return result;
		}

		/// <summary>
		/// Папки логов из конфигурации продукта и папки, заданные в его собственных XML-настройках
		/// (с переменными окружения, раскрытыми)
		/// </summary>
		private List<string> GetLogFolders()
		{
			var folders = new List<string>();
			if (this.AppInfo.DiagAppConfig.Logs != null)
			{
				folders.AddRange(this.AppInfo.DiagAppConfig.Logs);
			}

			if (this.AppInfo.DiagAppConfig.CustomLogConfigs != null)
			{
				foreach (var logConfig in this.AppInfo.DiagAppConfig.CustomLogConfigs)
				{
					folders.Add(this.GetCustomLogFolder(logConfig));
				}
			}

			return folders.ConvertAll(Environment.ExpandEnvironmentVariables);
		}

		/// <summary>
		/// Reads the folder from the product's XML file (relative to the install folder) by XPath;
		/// a missing file, node or value gives the configured default.
		/// </summary>
		private string GetCustomLogFolder(LogConfig logConfig)
		{
			try
			{
				var xmlFile = Path.Combine(this.AppInfo.InstalledPath, logConfig.XmlConfig);
				if (File.Exists(xmlFile))
				{
					var document = new XmlDocument();
					document.Load(xmlFile);
					var node = document.SelectSingleNode(logConfig.XPath);
					if (node != null && !string.IsNullOrEmpty(node.Value))
					{
						return node.Value;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}

			return logConfig.Default;
		}

		private static void CopyDirectory(string source, string destination)
		{
			Directory.CreateDirectory(destination);
			foreach (var file in Directory.GetFiles(source))
			{
				File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
			}

			foreach (var directory in Directory.GetDirectories(source))
			{
				CopyDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)));
			}
		}
	}
}
