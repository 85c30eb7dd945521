namespace MelmeLin.DiagInfo.Diagnostics.Steps
{
	using System;
	using System.IO;
	using MelmeLin.DiagInfo.Diagnostics.Interfaces;
	using log4net;

	/// <summary>
	/// Класс для сбора файлов конфигурации из папки установки продукта
	/// </summary>
	internal class ConfigFilesDiagStep : DiagStepBase, IDiagStep
	{
		/// <summary>
		/// Логгер
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigFilesDiagStep).Name);

		protected override string StepDirName => CommonStrings.ConfigFilesDiagStep_StepDirName;

		/// <summary>
		/// Создает экземпляр <see cref="ConfigFilesDiagStep"/>
		/// </summary>
		/// <param name="appInfo">Информация об установленном приложении</param>
		/// <param name="rootDirectory">Корневая папка с результатами диагностики</param>
		public ConfigFilesDiagStep(InstalledAppInfo appInfo, string rootDirectory)
			: base(appInfo, rootDirectory)
		{
		}

		/// <summary>
		/// Наименование шага
		/// </summary>
		public string Name => Localization.Diagnostics.ConfigFilesDiagStep_Name;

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

				// Each mask (e.g. "*.config") is searched in the install folder and its subfolders;
				// a failure of one mask is recorded and the next one is processed.
				foreach (var mask in this.AppInfo.DiagAppConfig.ConfigFiles)
				{
					try
					{
						this.ProcessMask(mask, destinationDirectory, result);
					}
					catch (Exception ex)
					{
						Logger.Error(ex);
						TryDumpIOException(ex, Logger);
						result.AddSubResult(
							new ErrorSubResult(
								string.Format(Localization.Diagnostics.ConfigFilesDiagStep_Execute_ConfigFileProcess_Error, mask),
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
							Localization.Diagnostics.ConfigFilesDiagStep_Execute_Step_Error,
							this.Name),
						ex));
			}

			return result;
		}

		/// <summary>
		/// Копирует файлы, подходящие под маску, с сохранением их пути относительно папки установки
		/// </summary>
		private void ProcessMask(string mask, string destinationDirectory, DiagStepResult result)
		{
			var installedPath = this.AppInfo.InstalledPath;
			var files = string.IsNullOrEmpty(mask)
				? new string[0]
				: Directory.GetFiles(installedPath, mask, SearchOption.AllDirectories);

			if (files.Length == 0)
			{
				result.AddSubResult(
					new SkipSubResult(
						string.Format(Localization.Diagnostics.ConfigFilesDiagStep_Execute_ConfigFileNotDefined_Error, mask)));
				return;
			}

			foreach (var file in files)
			{
				var relativePath = file.Substring(installedPath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
				var destinationFile = Path.Combine(destinationDirectory, relativePath);
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(destinationFile));
					File.Copy(file, destinationFile, true);
					result.AddSubResult(
						new SuccessSubResult(
							string.Format(Localization.Diagnostics.ConfigFilesDiagStep_Execute_ConfigFileCopy_Success, file, destinationFile)));
				}
				catch (Exception ex)
				{
					Logger.Error(ex);
					TryDumpIOException(ex, Logger);
					result.AddSubResult(
						new ErrorSubResult(
							string.Format(Localization.Diagnostics.ConfigFilesDiagStep_Execute_ConfigFileCopy_Error, file),
							ex));
				}
			}
		}
	}
}
