using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на создание объекта данных
	/// </summary>
	[DataContract]
	public class CreateDataObjectCommand : SyncCommandBase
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
		/// Данные записаны в токен (если нет - то на его место на Полку)
		/// </summary>
		[DataMember]
		public bool PersistAtToken { get; set; }

		/// <summary>
		/// Данные можно удалять и записывать без выполнения аутентификации
		/// </summary>
		[DataMember]
		public bool Private { get; set; }

		/// <summary>
		/// Данные можно перезаписать
		/// </summary>
		[DataMember]
		public bool Modifiable { get; set; }

		/// <summary>
		/// Данные (необязательное, если допустимо генерировать случайные данные)
		/// </summary>
		[DataMember]
		public byte[] Value { get; set; }

		/// <summary>
		/// Размер данных (игнорируется, если Value содержит заранее заданные данные размерность)
		/// </summary>
		[DataMember]
		public int ValueSize { get; set; }

		/// <summary>
		/// Если не задано Value, можно сгенерировать его автоматически
		/// </summary>
		[DataMember]
		public bool NeedGenerateValue { get; set; }
		
		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Value is logged in full as space-separated hex, so data written to the log contains
			// it.
			return base.ToString() + string.Format("App: '{0}', Label: '{1}', PersistAtToken: '{2}', Private: '{3}', Modifiable: '{4}', Value: '{5}' ValueSize: '{6}' NeedGenerateValue: '{7}'",
				Application, Label, PersistAtToken, Private, Modifiable,
				Value != null ? Helpers.ByteArrayToHexString(Value, " ") : "null",  ValueSize, NeedGenerateValue);
		}
	}

	
	/// <summary>
	/// Returns the created object and the device serial.
	/// </summary>
	[DataContract]
	public class CreateDataObjectCommandResult : SyncCommandResultBase
	{
		/// <summary>
		/// May be null, which is printed as "null".
		/// </summary>
		[DataMember]
		public TokenDataObject DataObject { get; set; }
		
		/// <summary>
		/// Серийный номер конкретного устройства
		/// </summary>
		[DataMember]
		public string SerialNumber { get; set; }

		/// <summary>
		/// SerialNumber is not included in this output.
		/// </summary>
		public override string ToString()
		{
			// Doubled braces produce literal braces around the object text.
			return base.ToString() +
			                 string.Format("TokenDataObject: {{ {0} }}",
			                               DataObject != null ? DataObject.ToString() : "null");
		}
	}
}
