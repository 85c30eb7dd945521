using System.Text;
using System.Runtime.Serialization;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на получение списка объектов данных
	/// </summary>
	[DataContract]
	public class EnumDataObjectCommand : ReadTokenCommandBase
	{
		/// <summary>
		/// Идентификатор приложения (если не задан - фильтр дисабплен)
		/// </summary>
		[DataMember]
		public string Application { get; set; }

		/// <summary>
		/// Метка объекта (если не задан - фильтр дисабплен)
		/// </summary>
		[DataMember]
		public string Label { get; set; }

		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Null filters are printed as "null". A null filter means no filtering on that field.
			return base.ToString() + string.Format("Application: '{0}', Label: '{1}'", 
				Application ?? "null", Label ?? "null");
		}
	}

	/// <summary>
	/// Результат выполнения команды EnumDataObjectCommand содержит перечень объектов данных (DataObjects),
	/// найденных по соответствующим фильтрам
	/// </summary>
	[DataContract]
	public class EnumDataObjectCommandResult : ReadTokenCommandResultBase
	{
		/// <summary>
		/// Перечень объектов данных, соответствующих условиям фильтрации
		/// </summary>
		[DataMember]
		public TokenDataObject[] TokenDataObjects { get; set; }

		/// <summary>
		/// Серийный номер конкретного устройства
		/// </summary>
		[DataMember]
		public string SerialNumber { get; set; }

		/// <summary>
		/// Информация об результатах команды
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Stays null when nothing was found, and is printed as "null".
			string readerResults = null;
			if (TokenDataObjects != null && TokenDataObjects.Length != 0)
			{
				var stringBuilder = new StringBuilder();
				// Each object is braced and placed on its own line.
				System.Array.ForEach(TokenDataObjects, c => stringBuilder.AppendFormat("{{ {0} }} \n", c.ToString()));
				readerResults = stringBuilder.ToString();
			}
			// Appends the object list to the base description.
			return base.ToString() + string.Format("TokenDataObjects: '{0}'", readerResults ?? "null"); 
		}
	}
}
