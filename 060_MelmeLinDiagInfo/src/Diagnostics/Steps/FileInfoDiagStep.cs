/*
 * Lists every file under the application's install folder and under each configured additional
 * folder, with version and assembly details, and writes each list to its own XML file. Execute
 * handles the install folder first as installedPath.xml, then each additional folder in config
 * order, adding one sub-result per folder. ProcessDirectory records a missing name, a missing
 * folder or an empty folder as a skip and any exception as an error. It gets the data from
 * GetFileInfoImpl and passes it to WriteDataToFile for serialization.
 */
namespace MelmeLin.DiagInfo.Diagnostics.Steps
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Xml.Serialization;
	using MelmeLin.DiagInfo.Diagnostics.Interfaces;
	using SYRERIX.Common;
	using log4net;

	/// <summary>
	/// Класс для сбора информации о файлах и папках
	/// </summary>
	internal class FileInfoDiagStep : DiagStepBase, IDiagStep
	{
		/// <summary>
		/// Логгер
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(FileInfoDiagStep).Name);

		/// <summary>
		/// Имя папки сбора информации о папках и файлах
		/// </summary>
		protected override string StepDirName => CommonStrings.FileInfoDiagStep_StepDirName;

		/// <summary>
		/// Создает экземпляр <see cref="FileInfoDiagStep"/>
		/// </summary>
		/// <param name="appInfo">Информация об установленном приложении</param>
		/// <param name="rootDirectory">Корневая папка с результатами диагностики</param>
		public FileInfoDiagStep(InstalledAppInfo appInfo, string rootDirectory)
			: base(appInfo, rootDirectory)
		{
		}

		/// <summary>
		/// Наименование шага
		/// </summary>
		public string Name => Localization.Diagnostics.FileInfoDiagStep_Name;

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
				// If creating the output folder throws, no folder is processed and a single step
				// error is recorded.
				var destinationDirectory = this.CreateDestinationDir();

				var directory = this.AppInfo.InstalledPath;
				var file = Path.Combine(destinationDirectory, "installedPath.xml");
				var subResult = this.ProcessDirectory(directory, file);
				result.AddSubResult(subResult);

				if (this.AppInfo.DiagAppConfig.AdditionalDirectories != null)
				{
					for (var index = 0; index < this.AppInfo.DiagAppConfig.AdditionalDirectories.Length; index++)
					{
						directory = this.AppInfo.DiagAppConfig.AdditionalDirectories[index];
						try
						{
							// Expansion throws only for a null entry. In that case the raw null is
							// kept, and ProcessDirectory reports it as a skip, while unknown %VAR%
							// tokens stay as written.
							directory = Environment.ExpandEnvironmentVariables(this.AppInfo.DiagAppConfig.AdditionalDirectories[index]);
						}
						catch (Exception)
						{
						}
						// File names use a 1-based index, so config entry 0 writes
						// additional_1.xml and entry 2 writes additional_3.xml.
						file = Path.Combine(destinationDirectory, $"additional_{index + 1}.xml");
						subResult = this.ProcessDirectory(directory, file);
						result.AddSubResult(subResult);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				result.AddSubResult(
					new ErrorSubResult(
						string.Format(
							Localization.Diagnostics.FileInfoDiagStep_Execute_Step_Error,
							this.Name),
						ex));
			}

			return result;
		}

		/// <summary>
		/// Выполняет диагностику папки
		/// </summary>
		/// <param name="scrDir">Папка</param>
		/// <param name="dstFile">Файл с информацией о файлах</param>
		/// <returns>Результат диагностики папки</returns>
		private SubResult ProcessDirectory(string scrDir, string dstFile)
		{
			if (string.IsNullOrEmpty(scrDir))
			{
				return new SkipSubResult(
					Localization.Diagnostics.FileInfoDiagStep_Execute_FolderNameNotDefined_Error);
			}

			try
			{
				// A path that does not exist, or that points to a file, is treated as not found
				// and skipped.
				if (!Directory.Exists(scrDir))
				{
					return new SkipSubResult(
						string.Format(Localization.Diagnostics.FileInfoDiagStep_Execute_FolderNameNotFound_Error, scrDir));
				}

				var data = this.GetFileInfoImpl(scrDir);
				// A folder whose whole subtree holds no files is skipped, and no XML file is
				// written for it.
				if (data.InstalledFileInfos == null || data.InstalledFileInfos.Length == 0)
				{
					return new SkipSubResult(
						string.Format(Localization.Diagnostics.FileInfoDiagStep_Execute_FilesNotFoundInFolder_Error, scrDir));
				}

				this.WriteDataToFile(data, dstFile);

				return new SuccessSubResult(
					string.Format(Localization.Diagnostics.FileInfoDiagStep_Execute_SaveInforAbountFiles_Success, scrDir));
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				return new ErrorSubResult(
					string.Format(Localization.Diagnostics.FileInfoDiagStep_Execute_GettingFilesInfo_Error, scrDir),
					ex);
			}
		}

		/// <summary>
		/// Получает информацию о файлах
		/// </summary>
		/// <param name="path">Путь к папке</param>
		/// <returns>Информация о файлах папки</returns>
		private DirectoryInstalledAppInfo GetFileInfoImpl(string path)
		{
			var list = new List<InstalledFileInfo>();
			// The search is recursive. An inaccessible subfolder throws out of the loop, which
			// makes the whole folder an error in ProcessDirectory.
			foreach (var item in Directory.EnumerateFiles(path, "*.*", SearchOption.AllDirectories))
			{
				var fileInfo = new InstalledFileInfo();
				fileInfo.FullName = item;
				try
				{
					// Version fields are read first, so a native DLL or a data file keeps them
					// when GetAssemblyName throws on a non-.NET file and the assembly fields stay
					// empty.
					var versionInfo = FileVersionInfo.GetVersionInfo(item);
					fileInfo.FileVersion = versionInfo.FileVersion;
					fileInfo.ProductName = versionInfo.ProductName;
					fileInfo.ProductVersion = versionInfo.ProductVersion;

					var assemblyName = AssemblyName.GetAssemblyName(item);
					if (assemblyName != null)
					{
						fileInfo.AssemblyName = assemblyName.Name;
						fileInfo.AssemblyFullName = assemblyName.FullName;
						fileInfo.AssemblyVersion = assemblyName.Version.ToString();
						fileInfo.ProcessorArchitecture = assemblyName.ProcessorArchitecture;
					}
				}
				catch (Exception)
				{
				}

				// Every enumerated file is listed, even when no metadata could be read; at minimum
				// its FullName is set.
				list.Add(fileInfo);
			}

			return new DirectoryInstalledAppInfo()
			{
				DirectoryName = path,
				InstalledFileInfos = list.ToArray(),
			};
		}

		/// <summary>
		/// Записывает информацию о файлах в файл
		/// </summary>
		/// <param name="info">Информация о файлах</param>
		/// <param name="filePath">Файл, в который записывается информация</param>
		private void WriteDataToFile(DirectoryInstalledAppInfo info, string filePath)
		{
			var serializer = new XmlSerializer(typeof(DirectoryInstalledAppInfo));

			// FileMode.Create replaces any existing file, so output from an earlier run is
			// overwritten.
			using (var fileStream = new FileStream(filePath, FileMode.Create))
			{
				serializer.Serialize(fileStream, info);
			}
		}
	}
}
