using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Asks the workstation to print the documents it is given.
	/// </summary>
	[DataContract]
	public class PrintDocumentCommand : SyncCommandBase
	{
		/// <summary>
		/// Массив данных, необходимых для формирования документов для печати
		/// </summary>
		[DataMember]
		public PrintingDocument[] Documents { get; set; }
	}

	/// <summary>
	/// No payload beyond the common result fields.
	/// </summary>
	[DataContract]
	public class PrintDocumentCommandResult : SyncCommandResultBase
	{
	}
}
