namespace MelmeLin.DiagInfo.Diagnostics
{
	/// <summary>
	/// Список файлов папки установленного приложения
	/// </summary>
	public class DirectoryInstalledAppInfo
	{
		public string DirectoryName { get; set; }

		public InstalledFileInfo[] InstalledFileInfos { get; set; }
	}
}
