/*
 * Holds a combination of security protocol flags as a data contract. It offers a default that
 * turns on all four listed protocols and can render the set as readable text.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using MelmeLin.Common;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>
	/// Конфигурация для протоколов безопасности
	/// </summary>
	[DataContract]
	public class SecurityProtocolConfig
	{
		/// <summary>
		/// Флаг для протоколов безопасности
		/// </summary>
		[DataMember]
		public SecurityProtocolType SecurityProtocolFlag { get; set; }

		public static SecurityProtocolConfig DefaultConfig()
		{
			const SecurityProtocolType flags =
				SecurityProtocolType.Ssl3 |
				SecurityProtocolType.Tls |
				SecurityProtocolType.Tls11 |
				SecurityProtocolType.Tls12;

			var cfg = new SecurityProtocolConfig
			{
				SecurityProtocolFlag = flags
			};

			return cfg;
		}

		/// <summary>
		/// Only the four known flags are listed, always in the same order, and any other bits are
		/// ignored. When none of the four is set, the result is an empty string. For example, Tls |
		/// Tls12 gives "TLS 1.0, TLS 1.2".
		/// </summary>
		public override string ToString()
		{
			var flags = new List<string>();

			if (SecurityProtocolFlag.HasFlag(SecurityProtocolType.Ssl3))
				flags.Add("SSL 3.0");
			if (SecurityProtocolFlag.HasFlag(SecurityProtocolType.Tls))
				flags.Add("TLS 1.0");
			if (SecurityProtocolFlag.HasFlag(SecurityProtocolType.Tls11))
				flags.Add("TLS 1.1");
			if (SecurityProtocolFlag.HasFlag(SecurityProtocolType.Tls12))
				flags.Add("TLS 1.2");

			return string.Join(", ", flags);
		}
	}
}
