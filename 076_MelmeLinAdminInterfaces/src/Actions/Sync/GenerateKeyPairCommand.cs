using System.Runtime.Serialization;
using MelmeLin.Common.Crypto;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на генерацию ключевой пары
	/// </summary>
	[DataContract]
	public class GenerateKeyPairCommand : SyncCommandBase
	{
		/// <summary>
		/// Defaults to the classical algorithm with no DS PIN, so a plain key pair is generated
		/// unless the caller sets these.
		/// </summary>
		public GenerateKeyPairCommand()
		{
			// Serialization does not run constructors, so a received command keeps the sender's
			// values instead of these defaults.
			AlgType = AlgTypes.DEFAULT;
			// Explicit default. SetDsPinRequired is meaningful only together with the Extended
			// algorithm.
			SetDsPinRequired = false;
		}

		/// <summary>
		/// Идентификатор провайдера
		/// </summary>
		[DataMember]
		public string ProviderId { get; set; }

		/// <summary>
		/// Имя контейнера
		/// </summary>
		[DataMember]
		public string ContainerName { get; set; }

		/// <summary>
		/// Спецификация ключа
		/// </summary>
		[DataMember]
		public KeySpecs KeySpec { get; set; }

		/// <summary>
		/// Размер ключа
		/// </summary>
		[DataMember]
		public int KeySize { get; set; }

		/// <summary>
		/// Создавать ли резервную копию ключевой пары при генерации
		/// </summary>
		[DataMember]
		public bool CreateBackup { get; set; }

		/// <summary>
		/// Пароль для резервной копии ключевой пары
		/// </summary>
		[DataMember]
		public string BackupPassword { get; set; }

		/// <summary>
		/// Специальным образом определяет необходимость перенести ключ на специальное устройство ДУЛ (Rutoken ЭЦП 2.0)
		/// ПО УМОЛЧАНИЮ РАВЕН Classical
		/// </summary>
		[DataMember]
		public AlgTypes AlgType { get; set; }

		/// <summary>
		/// Устанавливать ли ПИН-код контейнера (или получить его из токена, если уже установлен)
		/// Данное поле (совместно с AlgType = Extended) актуально только для Rutoken ЭЦП 2.0
		/// ПО УМОЛЧАНИЮ РАВНО ЛОЖЬ
		/// </summary>
		[DataMember]
		public bool SetDsPinRequired { get; set; }

		/// <summary>
		/// Информация о команде 
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The backup password is masked as "***". SetDsPinRequired is not logged.
			return base.ToString() + 
				string.Format("ProviderId: '{0}', ContainerName: '{1}', KeySpec: '{2}', KeySize: '{3}', AlgType: '{4}', CreateBackup: '{5}', BackupPassword: '{6}'",
				ProviderId ?? "null", ContainerName ?? "null", KeySpec, KeySize, AlgType, CreateBackup, BackupPassword != null ? "***" : "null");
		}
	}

	/// <summary>
	/// When KeyPairBackup is non-null, a backup was requested and created.
	/// </summary>
	[DataContract]
	public class GenerateKeyPairCommandResult : SyncCommandResultBase
	{
		/// <summary>
		/// The defaults record that no DS PIN was set. A null applet name goes with a false flag.
		/// </summary>
		public GenerateKeyPairCommandResult()
		{
			// Must stay false whenever DsPinAppletName is empty.
			IsDsPinWasSet = false;
			// Null applet name, matching the false flag above.
			DsPinAppletName = null;
		}

		/// <summary>
		/// Имя контейнера, перемещенного на токен
		/// </summary>
		[DataMember]
		public string ContainerName { get; set; }

		/// <summary>
		/// Идентификатор ключа в контейнере
		/// </summary>
		[DataMember]
		public string KeyId { get; set; }

		/// <summary>
		/// Резервная копия ключевой пары (если данных не пуст - то был создан соответствующий запрос)
		/// </summary>
		[DataMember]
		public byte[] KeyPairBackup { get; set; }
		
		/// <summary>
		/// Пароль для резервной копии ключевой пары (генерируется сервером, если не был задан в команде)
		/// </summary>
		[DataMember]
		public string KeyPairBackupPassword { get; set; }

		/// <summary>
		/// Специальный флаг, который служит признаком того, произошла ли операция установки
		/// ПИН-кода
		/// </summary>
		[DataMember]
		public bool IsDsPinWasSet { get; set; }

		/// <summary>
		/// Соответствует DsPinAppletName - если поле пустое, то IsDsPinWasSet должен быть задан как ЛОЖЬ 
		/// </summary>
		[DataMember]
		public string DsPinAppletName { get; set; }

		/// <summary>
		/// Информация об результатах команды
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Only the backup length is logged, never its bytes or its password.
			return base.ToString() + string.Format("ContainerName: '{0}', KeyId: '{1}', KeyPairBackup: '{2}'",
				ContainerName ?? "null", KeyId ?? "null", KeyPairBackup != null ? KeyPairBackup.Length.ToString() : "null");
		}
	}
}
