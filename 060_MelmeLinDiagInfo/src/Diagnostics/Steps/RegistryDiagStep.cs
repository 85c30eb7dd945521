namespace MelmeLin.DiagInfo.Diagnostics.Steps
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using MelmeLin.DiagInfo.Diagnostics.Interfaces;
	using log4net;
	using Microsoft.Win32;

	/// <summary>
	/// Класс для сбора ключей реестра продукта (экспорт через reg.exe)
	/// </summary>
	internal class RegistryDiagStep : DiagStepBase, IDiagStep
	{
		/// <summary>
		/// Логгер
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(RegistryDiagStep).Name);

		protected override string StepDirName => CommonStrings.RegistryDiagStep_StepDirName;

		/// <summary>
		/// Создает экземпляр <see cref="RegistryDiagStep"/>
		/// </summary>
		/// <param name="appInfo">Информация об установленном приложении</param>
		/// <param name="rootDirectory">Корневая папка с результатами диагностики</param>
		public RegistryDiagStep(InstalledAppInfo appInfo, string rootDirectory)
			: base(appInfo, rootDirectory)
		{
		}

		/// <summary>
		/// Наименование шага
		/// </summary>
		public string Name => Localization.Diagnostics.RegistryDiagStep_Name;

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

				// Keys are exported one by one to registry_1.reg, registry_2.reg and so on, by their
				// position in the config.
				for (var index = 0; index < this.AppInfo.DiagAppConfig.Registry.Length; index++)
				{
					var key = this.AppInfo.DiagAppConfig.Registry[index];
					var file = Path.Combine(destinationDirectory, $"registry_{index + 1}.reg");
					try
					{
						result.AddSubResult(this.ExportKey(key, index + 1, file));
					}
					catch (Exception ex)
					{
						Logger.Error(ex);
						result.AddSubResult(
							new ErrorSubResult(
								string.Format(Localization.Diagnostics.RegistryDiagStep_Execute_RegistryPathSave_Error, key, file),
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
							Localization.Diagnostics.RegistryDiagStep_Execute_Step_Error,
							this.Name),
						ex));
			}

			return result;
		}

		/// <summary>
		/// Экспортирует ключ реестра в файл
		/// </summary>
		/// <param name="key">Полный путь ключа, например HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin</param>
		/// <param name="number">Номер ключа в конфигурации</param>
		/// <param name="file">Файл экспорта</param>
		private SubResult ExportKey(string key, int number, string file)
		{
			if (string.IsNullOrEmpty(key))
			{
				return new SkipSubResult(
					string.Format(Localization.Diagnostics.RegistryDiagStep_Execute_RegistryPathNotDefined_Error, number));
			}

			// A key that is absent is a skip, not an error; reg.exe would fail on it.
			var separator = key.IndexOf('\\');
			var root = separator < 0 ? key : key.Substring(0, separator);
			var path = separator < 0 ? string.Empty : key.Substring(separator + 1);
			var rootKey = root == "HKEY_LOCAL_MACHINE" ? Registry.LocalMachine
				: root == "HKEY_CURRENT_USER" ? Registry.CurrentUser
				: null;
			using (var subKey = rootKey == null ? null : rootKey.OpenSubKey(path))
			{
				if (subKey == null)
				{
					return new SkipSubResult(
						string.Format(Localization.Diagnostics.RegistryDiagStep_Execute_RegistryPathNotFound_Error, path, root));
				}
			}

			var watch = Stopwatch.StartNew();
			var startInfo = new ProcessStartInfo("reg.exe", $"export \"{key}\" \"{file}\" /y")
			{
				UseShellExecute = false,
				CreateNoWindow = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};

			Process process;
			try
			{
				process = Process.Start(startInfo);
			}
			catch (Win32Exception ex)
			{
				Logger.Error(ex);
				return new ErrorSubResult(
					string.Format(Localization.Diagnostics.RegistryDiagStep_Execute_RegExeThreadIsNotStarted_Error, ex.Message, watch.Elapsed.TotalSeconds),
					ex);
			}

			using (process)
			{
				// Output and errors are read on their own threads, so a full pipe can't block reg.exe.
				process.OutputDataReceived += (sender, e) => { if (e.Data != null) Logger.Debug(e.Data); };
				process.ErrorDataReceived += (sender, e) => { if (e.Data != null) Logger.Warn(e.Data); };
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
				process.WaitForExit();

				if (process.ExitCode != 0)
				{
					return new ErrorSubResult(
						string.Format(Localization.Diagnostics.RegistryDiagStep_Execute_RegExeReturnCodeIsNotZero_Error, process.ExitCode, watch.Elapsed.TotalSeconds, key),
						null);
				}
			}

			return new SuccessSubResult(
				string.Format(Localization.Diagnostics.RegistryDiagStep_Execute_RegistryPathSave_Success, key, file));
		}
	}
}
