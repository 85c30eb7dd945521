using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на создание профиля электронного кошелька
	/// </summary>
	[DataContract]
	public class CreateSecurLogonDataCommand : SyncCommandBase
	{
		/// <summary>
		/// SID пользователя (необязательный)
		/// </summary>
		[DataMember]
		public string Sid { get; set; }
		/// <summary>
		/// Имя пользователя (необязательный)
		/// </summary>
		[DataMember]
		public string UserName { get; set; }
		/// <summary>
		/// Домен Windows пользователя
		/// </summary>
		[DataMember]
		public string Domain { get; set; }
		/// <summary>
		/// Профиль по умолчанию
		/// </summary>
		[DataMember]
		public bool IsDefault { get; set; }
		/// <summary>
		/// Тип профиля
		/// </summary>
		[DataMember]
		public int ProfileType { get; set; }
		/// <summary>
		/// Зашифрованный пароль к профилю (для зашифрованных электронных кошельков)
		/// </summary>
		[DataMember]
		public byte[] EncryptPassword { get; set; }

		/// <summary>
		/// Информация о создаваемом кошельке
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// EncryptPassword is shown only as present or NULL; its bytes are not written
			// from ToString.
			var toString = string.Format(" Sid: '{0}', UserName: '{1}', Domain: '{2}' IsDefault: '{3}', ProfileType: '{4}', EncryptPassword: '{5}'",
				Sid, UserName, Domain, IsDefault, 
				ProfileType, EncryptPassword == null ? "NULL" : "***");
			return base.ToString() + toString;
		}
	}
	
	/// <summary>
	/// The result carries the created profile credentials.
	/// </summary>
	[DataContract]
	public class CreateSecurLogonDataCommandResult : SyncCommandResultBase
	{
		/// <summary>
		/// May be null. ToString prints "null" for it.
		/// </summary>
		[DataMember]
		public TokenSecurLogonProfile Credentials { get; set; }

		/// <summary>
		/// Если данные успешно сформированы, но не записаны (на полку - для неактивированных)
		/// </summary>
		[DataMember]
		public bool IsCreated { get; set; }

		/// <summary>
		/// Appends the credentials and the creation flag to the base description.
		/// </summary>
		public override string ToString()
		{
			var toString = string.Format(" Credentials: '{0}', IsCreated: '{1}'",
				Credentials == null ? "null" : Credentials.ToString(), IsCreated);
			return base.ToString() + toString;
		}
	}
}
