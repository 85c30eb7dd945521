using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на удаление профиля электронного кошелька
	/// </summary>
	[DataContract]
	public class DeleteSecurLogonDataCommand : SyncCommandBase
	{
		/// <summary>
		/// Данные, используемые для нахождения необходимого профиля
		/// </summary>
		[DataMember]
		public TokenSecurLogonProfile Credentials { get; set; }

		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// A null Credentials value is printed as "null" instead of throwing.
			var toString = string.Format(" Credentials: '{0}'", Credentials == null ? "null" : Credentials.ToString());
			return base.ToString() + toString;
		}
	}

	/// <summary>
	/// Reports whether matching profiles remain on the token after the delete.
	/// </summary>
	[DataContract]
	public class DeleteSecurLogonDataCommandResult : SyncCommandResultBase
	{
		/// <summary>
		/// В токене остались кошельки, подходящие по заданным критериям
		/// </summary>
		[DataMember]
		public bool TokenExistNewestProfile { get; set; }

		/// <summary>
		/// Информация об результатах команды
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Appends the remaining-profiles flag to the base text.
			var toString = string.Format(" TokenExistNewestProfile: '{0}'", TokenExistNewestProfile);
			return base.ToString() + toString;
		}
	}
}
