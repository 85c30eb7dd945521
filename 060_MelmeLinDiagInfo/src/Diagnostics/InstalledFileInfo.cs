namespace MelmeLin.DiagInfo.Diagnostics
{
	using System.Reflection;

	/// <summary>
	/// Сведения о файле установленного приложения (версии файла и сборки); пишется в XML шагом FileInfo
	/// </summary>
	public class InstalledFileInfo
	{
		public string FullName { get; set; }

		public string FileVersion { get; set; }

		public string ProductName { get; set; }

		public string ProductVersion { get; set; }

		public string AssemblyName { get; set; }

		public string AssemblyFullName { get; set; }

		public string AssemblyVersion { get; set; }

		public ProcessorArchitecture ProcessorArchitecture { get; set; }
	}
}
