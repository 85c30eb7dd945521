namespace MelmeLin.DiagInfo.Diagnostics.Steps
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using System.Xml.Serialization;
	using MelmeLin.DiagInfo.Diagnostics.Interfaces;
	using log4net;

	/// <summary>
	/// Класс для сбора основной информации: сведения о продукте и об операционной системе
	/// </summary>
	internal class MainInfoDiagStep : DiagStepBase, IDiagStep
	{
		/// <summary>
		/// Логгер
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(MainInfoDiagStep).Name);

		/// <summary>
		/// Основная информация лежит прямо в папке продукта
		/// </summary>
		protected override string StepDirName => string.Empty;

		/// <summary>
		/// Создает экземпляр <see cref="MainInfoDiagStep"/>
		/// </summary>
		/// <param name="appInfo">Информация об установленном приложении</param>
		/// <param name="rootDirectory">Корневая папка с результатами диагностики</param>
		public MainInfoDiagStep(InstalledAppInfo appInfo, string rootDirectory)
			: base(appInfo, rootDirectory)
		{
		}

		/// <summary>
		/// Наименование шага
		/// </summary>
		public string Name => Localization.Diagnostics.MainInfoDiagStep_Name;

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

				// Name, install path and version of the product; its settings are not serialized.
				var serializer = new XmlSerializer(typeof(InstalledAppInfo));
				using (var fileStream = new FileStream(Path.Combine(destinationDirectory, "installedAppInfo.xml"), FileMode.Create))
				{
					serializer.Serialize(fileStream, this.AppInfo);
				}

				var info = new StringBuilder();
				info.AppendLine("OSVersion: " + Environment.OSVersion);
				info.AppendLine("Is64BitOperatingSystem: " + Environment.Is64BitOperatingSystem);
				info.AppendLine("Is64BitProcess: " + Environment.Is64BitProcess);
				info.AppendLine("CLRVersion: " + Environment.Version);
				info.AppendLine("MachineName: " + Environment.MachineName);
				info.AppendLine("UserDomainName: " + Environment.UserDomainName);
				info.AppendLine("UserName: " + Environment.UserName);
				info.AppendLine("ProcessorCount: " + Environment.ProcessorCount);
				info.AppendLine("CurrentCulture: " + CultureInfo.CurrentCulture.Name);
				info.AppendLine("CurrentUICulture: " + CultureInfo.CurrentUICulture.Name);
				info.AppendLine("Date: " + DateTime.Now.ToString("o"));
				File.WriteAllText(Path.Combine(destinationDirectory, "mainInfo.txt"), info.ToString());

				result.AddSubResult(
					new SuccessSubResult(
						Localization.Diagnostics.MainInfoDiagStep_Execute_SaveOperationSystemInfo_Success));
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				TryDumpIOException(ex, Logger);
				result.AddSubResult(
					new ErrorSubResult(
						string.Format(
							Localization.Diagnostics.MainInfoDiagStep_Execute_Step_Error,
							this.Name),
						ex));
			}

			return result;
		}
	}
}
