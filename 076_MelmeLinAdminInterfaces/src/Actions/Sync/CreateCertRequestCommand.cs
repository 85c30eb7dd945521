using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using MelmeLin.Common.Crypto;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на создание запроса на сертификат
	/// </summary>
	[DataContract]
	public class CreateCertRequestCommand : SyncCommandBase
	{
		/// <summary>
		/// Имя контейнера
		/// </summary>
		[DataMember]
		public string ContainerName { get; set; }

		/// <summary>
		/// Спецификация ключа в контейнере (может отсутствовать в случае подписи через САПР
		/// </summary>
		[DataMember]
		public KeySpecs KeySpec { get; set; }

		/// <summary>
		/// Идентификатор ключа в контейнере
		/// </summary>
		[DataMember]
		public string KeyId { get; set; }

		/// <summary>
		/// Имя провайдера 
		/// </summary>
		[DataMember]
		public string ProviderId { get; set; }

		/// <summary>
		/// Имя субъекта сертификата
		/// </summary>
		[DataMember]
		public string Subject { get; set; }

		/// <summary>
		/// Список расширений 
		/// </summary>
		[DataMember]
		public CertificateExtension[] Extensions { get; set; }

		/// <summary>
		/// Криптографический объект для подписи 
		/// (если есть, имеет смысл использовать ProviderId = 'SAPI'
		/// </summary>
		[DataMember]
		public SignCryptographicObject SignCryptographicObject { get; set; }

		/// <summary>
		/// Профиль, необходимый для Rutoken ЭЦП 2.0, соотвтетствует устройству, на котором
		/// обрабатывается текущий действие
		/// </summary>
		[DataMember]
		public string ProfileName { get; set; }

		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Stays null when there are no extensions, and is printed as "null".
			string certExtensions = null;
			if (Extensions != null && Extensions.Length != 0)
			{
				var stringBuilder = new StringBuilder();
				// Each extension is braced. The entries are separated by spaces, not newlines.
				Extensions.ToList().ForEach(ext => stringBuilder.AppendFormat("{{ {0}  }} ", ext.ToString())); 
				certExtensions = stringBuilder.ToString();
			}
			// SignCryptographicObject and ProfileName are not included in this output.
			string toStr = string.Format("ProviderId: '{0}', ContainerName: '{1}', KeySpec: '{2}', KeyId: '{3}', Subject: '{4}', CertExtensions: '{5}'",
				ProviderId ?? "null", ContainerName ?? "null", KeySpec, KeyId ?? "null", Subject ?? "null", certExtensions ?? "null"); 

			// The base text comes first, followed by the command fields.
			return base.ToString() + toStr;
			
		}
	}

	
	/// <summary>
	/// Returns where the generated key lives, together with the request text.
	/// </summary>
	[DataContract]
	public class CreateCertRequestCommandResult : SyncCommandResultBase
	{
		/// <summary>
		/// Провайдер, на котором расположен контейнер
		/// </summary>
		[DataMember]
		public string ProviderId { get; set; }

		/// <summary>
		/// Имя контейнера, содержащего порожденные ключи
		/// </summary>
		[DataMember]
		public string ContainerName { get; set; }

		/// <summary>
		/// Идентификатор ключа в контейнере
		/// </summary>
		[DataMember]
		public string KeyId { get; set; }

		/// <summary>
		/// Сформированный запрх
		/// </summary>
		[DataMember]
		public string RequestBody { get; set; }

		/// <summary>
		/// Информация об результатах команды
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// RequestBody is logged in full, so the whole request appears in the output.
			var toStr = string.Format("ProviderId: '{0}', ContainerName: '{1}', KeyId: '{2}', RequestBody: '{3}'",
				ProviderId ?? "null", ContainerName ?? "null", KeyId ?? "null", RequestBody ?? "null"); 
			// Appends the result fields to the base description.
			return base.ToString() + toStr;
			
		}
	}
}
