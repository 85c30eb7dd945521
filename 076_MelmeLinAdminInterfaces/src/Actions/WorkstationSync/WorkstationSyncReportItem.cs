using System.Runtime.Serialization;
using System;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
	/// <summary>
	/// Элемент отчета синхронизации между станцией и сервером,
	/// содержит сведения об изменении в sms-токена пользователя,
	/// которые необходимо отразить в системе (и показать пользователю на его Workstation 
	/// в окне уведомлений)
	/// </summary>
	[DataContract]
	public class WorkstationSyncReportItem
	{
		/// <summary>
		/// Each item is stamped with UTC creation time, and a deserialized value overwrites it.
		/// </summary>
		public WorkstationSyncReportItem()
		{
			// начальную дату выставляем на момент создания
			Created = DateTime.UtcNow;
		}
		
		/// <summary>
		/// Дата создания события
		/// </summary>
		[DataMember]
		public DateTime Created { get; set; }

		/// <summary>
		/// Имя профиля
		/// </summary>
		[DataMember]
		public string ProfileName { get; set; }

		/// <summary>
		/// Тип извещения
		/// </summary>
		[DataMember]
		public WorkstationSyncReportItemType ItemType { get; set; }

		/// <summary>
		/// Тип извещения в формате "читаемом человеком"
		/// </summary>
		[IgnoreDataMember]
		public string ItemTypeFormatted
		{
			// The text comes from localization, so it depends on the current culture.
			get { return LocalizedEnumConverter.ConvertToString(ItemType); }
			// The setter is a deliberate no-op. It exists so the property has a setter, and any
			// value assigned is discarded.
			set { } // необходим для WCF
		}

		/// <summary>
		/// Сообщение
		/// </summary>
		[DataMember]
		public string Message { get; set; }
	}
}
