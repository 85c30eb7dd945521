using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
	/// <summary>
	/// Полный xml-отчет о изменениях в системе (в виде одной строки в столбце DataToAdmin таблицы Actions)
	/// </summary>
	[DataContract]
	public class WorkstationSyncReport
	{
		/// <summary>
		/// Имя рабочей станции
		/// </summary>
		[DataMember]
		public string WorkstationName { get; set; }

		/// <summary>
		/// Массив записей отчета
		/// </summary>
		[DataMember]
		public WorkstationSyncReportItem[] Items { get; set; }

		/// <summary>
		/// Дата создания отчета
		/// </summary>
		[DataMember]
		public DateTime Date { get; set; }

		/// <summary>
		/// Если массив записей не пустой
		/// </summary>
		public bool IsNotEmpty
		{
			// Null and zero-length arrays both count as empty.
			get { return Items != null && Items.Length > 0; }
		}

		/// <summary>
		/// Сериализация в строку
		/// </summary>
		/// <returns></returns>
		public string Serialize()
		{
			// The XML declaration is omitted so the stored string holds only the report element.
			var xmlWritterSettings = new XmlWriterSettings {OmitXmlDeclaration = true};
			// The stream is not disposed explicitly. Disposing the StreamReader below closes it.
			var memoryStream = new MemoryStream();
			// The writer must be disposed, which flushes it, before the stream is rewound.
			// Otherwise the buffered XML would be missing from the output.
			using (var xmlWriter = XmlWriter.Create(memoryStream, xmlWritterSettings))
			{
				var xmlSerializer = new XmlSerializer(typeof(WorkstationSyncReport));
				// An empty namespace set suppresses the default xsi and xsd declarations on the
				// root.
				var emptyXmlSerializerNamespaces = new XmlSerializerNamespaces();
				xmlSerializer.Serialize(xmlWriter, this, emptyXmlSerializerNamespaces);
			}

			// Rewind so the reader starts at the first byte written.
			memoryStream.Seek(0, SeekOrigin.Begin);
			using (TextReader textReader = new StreamReader(memoryStream))
			{
				return textReader.ReadToEnd();
			}
		}

		/// <summary>
		/// Десериализация из строки
		/// </summary>
		/// <returns></returns>
		public static WorkstationSyncReport Deserialize(string source)
		{
			var xmlReaderSettings = new XmlReaderSettings();
			// A null source throws from StringReader. Malformed XML throws from Deserialize.
			using (var xmlReader = XmlReader.Create(new StringReader(source), xmlReaderSettings))
			{
				var xmlSerializer = new XmlSerializer(typeof(WorkstationSyncReport));
				return (WorkstationSyncReport)xmlSerializer.Deserialize(xmlReader);
			}
		}
	}
}
