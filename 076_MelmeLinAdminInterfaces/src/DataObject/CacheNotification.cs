namespace MelmeLin.Admin.Interfaces.DataObject
{
	/// <summary>
	/// Notification about a data cache change, carrying the cache version, the reason and extra
	/// information.
	/// </summary>
	public class CacheNotification : Notification
	{
		/// <summary>
		/// Версия кэша при оповещении об изменении кэша
		/// </summary>
		public long CacheVersion { get; set; }
		/// <summary>
		/// Причина оповещения
		/// </summary>
		public string Reason { get; set; }
		/// <summary>
		/// Информация об оповещении
		/// </summary>
		public string Info { get; set; }
	}
}
