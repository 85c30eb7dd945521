using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на удаление сертификата
	/// </summary>
	[DataContract]
	public class DeleteCertificateCommand : SyncCommandBase
	{
		/// <summary>
		/// Имя провайдера (если не задан - фильтр дисабплен)
		/// </summary>
		[DataMember]
		public string ProviderId { get; set; }


		/// <summary>
		/// Имя контейнер критпрографических объектов (если не задан - фильтр дисабплен)
		/// </summary>
		[DataMember]
		public string ContainerName { get; set; }
		
		/// <summary>
		/// Отпечаток сертификата (если не задан - фильтр дисабплен)
		/// </summary>
		[DataMember]
		public string Thumbprint { get; set; }

		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Every filter may be null, and a null filter is printed as "null".
			return base.ToString() + string.Format("ProviderId: '{0}', ContainerName: '{1}', Thumbprint: '{2}'", 
				ProviderId ?? "null", ContainerName ?? "null", Thumbprint ?? "null");
		}
	}

	/// <summary>
	/// No payload beyond the common result fields.
	/// </summary>
	[DataContract]
	public class DeleteCertificateCommandResult : SyncCommandResultBase
	{
	}
}
