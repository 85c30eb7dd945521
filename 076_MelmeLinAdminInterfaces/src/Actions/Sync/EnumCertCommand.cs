/*
 * Carries a request to list a token's certificates for one provider, and the result that holds
 * them. Each class appends its own fields to the base read-token ToString text, so a log line
 * starts with name, connector and token.
 */
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using MelmeLin.Common.Crypto;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда на получение списка сертификатов на токене
	/// </summary>
	[DataContract]
	public class EnumCertCommand : ReadTokenCommandBase
	{
		[DataMember]
		public string ProviderId { get; set; }

		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return base.ToString() + string.Format("ProviderId: '{0}'", ProviderId ?? "null");
		}
	}

	[DataContract]
	public class EnumCertCommandResult : ReadTokenCommandResultBase
	{
		[DataMember]
		public TokenCertificate[] TokenCertificates { get; set; }

		/// <summary>
		/// Информация об результатах команды
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string readerResults = null;
			// A null array and an empty one both leave readerResults null, so both print as
			// 'null'.
			if (TokenCertificates != null && TokenCertificates.Length != 0)
			{
				var stringBuilder = new StringBuilder();
				// Each certificate becomes "{ text } " plus a newline, so certificates a and b
				// give "{ a } \n{ b } \n".
				TokenCertificates.ToList().ForEach( c => stringBuilder.AppendFormat("{{ {0} }} \n", c.ToString()));
				readerResults = stringBuilder.ToString();
			}
			return base.ToString() + string.Format("TokenCertificates: '{0}'", readerResults ?? "null"); 
		}
	}
}
