using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на получение профилей Secur Logon (по критериям
	/// </summary>
	[DataContract]
	public class EnumSecurLogonDataCommand : ReadTokenCommandBase
	{
		/// <summary>
		/// Список профилей, которые не нужно учитывать при чтении с токена
		/// </summary>
		[DataMember]
		public string[] ExistingProfileExternalId { get; set; }
		
		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The list is joined with ", ", and a null array prints "null".
			string profileNames = string.Format(" ExistingProfileExternalId: {0}",
				ExistingProfileExternalId == null ? "null" : string.Join(", ", ExistingProfileExternalId));
			return base.ToString() + profileNames;
		}
	}

	
	/// <summary>
	/// Returns the profiles read from the token.
	/// </summary>
	[DataContract]
	public class EnumSecurLogonDataCommandResult : ReadTokenCommandResultBase
	{
		/// <summary>
		/// Uses the collection contract type defined below.
		/// </summary>
		[DataMember]
		public TokenProfileCollection Credentials { get; set; }

		/// <summary>
		/// Информация об результатах команды
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Each profile is wrapped in brackets, giving "[a] [b]". An empty collection yields
			// "[]".
			var toString = string.Format(" Credentials: [{0}]",
				Credentials == null ? "null" : string.Join("] [", Credentials.Select(c => c.ToString())));
			return base.ToString() + toString;
		}
	}

	/// <summary>
	/// Так нам бы хотелось передавать результат выполнения
	/// </summary>
	[CollectionDataContract]
	public class TokenProfileCollection : List<TokenSecurLogonProfile>
	{
	}
}
