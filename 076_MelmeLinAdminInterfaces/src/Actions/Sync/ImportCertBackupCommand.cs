using System.Runtime.Serialization;
using MelmeLin.Common.Crypto;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на перемещение из резервной копии ключевой пары и сертификата (Workstation)
	/// </summary>
	[DataContract]
	public class ImportCertBackupCommand : SyncCommandBase
	{
		/// <summary>
		/// Резервная копия ключевой пары
		/// </summary>
		[DataMember]
		public byte[] KeysBackup { get; set; }

		/// <summary>
		/// Имя провайдера
		/// </summary>
		[DataMember]
		public string ProviderId { get; set; }

		/// <summary>
		/// Имя контейнера критических данных на токене
		/// </summary>
		[DataMember]
		public string ContainerName { get; set; }

		/// <summary>
		/// Пароль для резервной копии ключевой пары
		/// </summary>
		[DataMember]
		public string BackupPassword { get; set; }

		/// <summary>
		/// Критические данные сертификата (переносятся в контейнер после ключей)
		/// </summary>
		[DataMember]
		public byte[] CertBody { get; set; }

		/// <summary>
		/// Спецификация ключа данных контейнере
		/// </summary>
		[DataMember]
		public KeySpecs KeySpec { get; set; }

		/// <summary>
		/// Назначить контейнер контейнером по умолчанию
		/// </summary>
		[DataMember]
		public bool SetDefaultContainer { get; set; }

		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The password is masked, and the binary fields are logged as lengths only.
			return base.ToString() + string.Format("ProviderId: '{0}', ContainerName: '{1}', KeySpec: '{2}', BackupPassword: '{3}', SetDefaultContainer: '{4}', KeysBackup: '{5}', CertBody: '{6}'",
				ProviderId ?? "null", ContainerName ?? "null", KeySpec, BackupPassword != null ? "***" : "null", SetDefaultContainer, KeysBackup != null ? KeysBackup.Length.ToString() : "null", CertBody != null ? CertBody.Length.ToString() : "null"); 
		}
	}

	/// <summary>
	/// Returns the identifier of the imported key.
	/// </summary>
	[DataContract]
	public class ImportCertBackupCommandResult : SyncCommandResultBase
	{
		/// <summary>
		/// Идентификатор ключа в контейнере
		/// </summary>
		[DataMember]
		public string KeyId { get; set; }

		/// <summary>
		/// Информация об результатах команды
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// A null KeyId is printed as "null".
			return base.ToString() + string.Format("KeyId: '{0}'", KeyId ?? "null"); 
		}
	}
}
