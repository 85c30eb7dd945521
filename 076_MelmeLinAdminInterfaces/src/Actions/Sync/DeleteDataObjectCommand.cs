using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на удаление объекта данных
	/// </summary>
	[DataContract]
	public class DeleteDataObjectCommand : SyncCommandBase
	{
		/// <summary>
		/// Идентификатор приложения
		/// </summary>
		[DataMember]
		public string Application { get; set; }

		/// <summary>
		/// Метка объекта
		/// </summary>
		[DataMember]
		public string Label { get; set; }

		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Nulls are formatted as empty text here, unlike the '?? "null"' used elsewhere.
			return base.ToString() + string.Format("App: '{0}', Label: '{1}'", Application, Label);
		}
	}

	/// <summary>
	/// Identifies the device the object was deleted from.
	/// </summary>
	[DataContract]
	public class DeleteDataObjectCommandResult : SyncCommandResultBase
	{
		/// <summary>
		/// Серийный номер конкретного устройства
		/// </summary>
		[DataMember]
		public string SerialNumber { get; set; }
	}
}
