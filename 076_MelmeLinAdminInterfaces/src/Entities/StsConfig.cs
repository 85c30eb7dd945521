/*
 * Settings for the security token service: an on/off switch, certificate search parameters, which
 * of Windows, token and basic authentication are on, the token lifetime, and options for including
 * groups. DefaultConfig builds the starting values.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common.Crypto;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>
	/// Конфигурация для STS
	/// </summary>
	[DataContract]
	public class StsConfig
	{
		public const int DefaultMaxGroupsCount = 20;

		/// <summary>
		/// Настройка включения SecurityTokenService заплатки
		/// </summary>
		[DataMember]
		public bool Enabled { get; set; }

		/// <summary>
		/// Параметры для поиска сертификата агента
		/// </summary>
		[DataMember]
		public CertificateSearchParams CertificateSearchParams { get; set; }

		[DataMember]
		public bool UseWindowsAuth { get; set; }

		[DataMember]
		public bool UseTokenAuth { get; set; }

		[DataMember]
		public bool UseBasicAuth { get; set; }
		/// <summary>
		/// Дата и время жизни амулета
		/// </summary>
		[DataMember]
		public TimeSpan DefaultTokenLifetime { get; set; }

		/// <summary>
		/// Members marked IsRequired = false may be absent from serialized data. Data contract
		/// deserialization then leaves them at their type defaults, so MaxGroupsCount becomes 0
		/// rather than DefaultMaxGroupsCount.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool IncludeGroups { get; set; }

		[DataMember(IsRequired = false)]
		public int MaxGroupsCount { get; set; }

		[DataMember(IsRequired = false)]
		public bool EstablishSecurityContext { get; set; }

		public static StsConfig DefaultConfig()
		{
			// Starts disabled, with a 10-hour token lifetime, all three authentication modes on,
			// groups off, and CertificateSearchParams left null.
			var cfg = new StsConfig
			{
				Enabled = false,
				DefaultTokenLifetime = TimeSpan.FromHours(10),
				UseTokenAuth = true,
				UseWindowsAuth = true,
				UseBasicAuth = true,
				IncludeGroups = false,
				MaxGroupsCount = DefaultMaxGroupsCount,
				EstablishSecurityContext = false
			};
			return cfg;
		}
	}
}
