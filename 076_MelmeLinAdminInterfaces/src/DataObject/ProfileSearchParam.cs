#region

using System.Runtime.Serialization;
using MelmeLin.Common.SmartList;

#endregion

namespace MelmeLin.Admin.Interfaces.DataObject
{
	[DataContract]
	[KnownType(typeof(BaseSearchParam))]
	public class ProfileSearchParam : BaseSearchParam, IIncludeDeletedSearchParam, IEmptySearchParam
	{
		#region Public

		/// <summary>
		/// ConnectorId - идентификатор коннектора.
		/// Возможные имена - "ConnectorName" и "ConnectorId".
		/// В первом случае ConnectorValue содержит имя коннектора.
		/// </summary>
		public const string cConnectorIdParameterName = "ConnectorId";

		#endregion

		#region Public properties

		/// <summary>
		/// Profile has active connector
		/// </summary>
		[DataMember]
		public bool? HasConnector { get; set; }

		/// <summary>
		/// Признак включения удаленных объектов в результаты поиска. По умолчанию - false.
		/// </summary>
		[DataMember]
		public bool IncludeDeleted { get; set; }

		/// <summary>
		/// Признак необходимости возвращения для профилей пользователей значений из углубленного профиля.
		/// </summary>
		[DataMember]
		public bool IncludeProfileValues { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Keeps the empty arrays set by the base constructor.
		/// </summary>
		public ProfileSearchParam()
		{
		}

		/// <summary>
		/// Replaces the base empty filter array. Passing null makes Equals throw when it sorts the
		/// filters.
		/// </summary>
		public ProfileSearchParam(FilterParameter[] filterParameter)
		{
			FilterParameter = filterParameter;
		}

		/// <summary>
		/// Compares the base fields plus IncludeDeleted. GetHashCode mixes the same flag.
		/// </summary>
		protected bool Equals(ProfileSearchParam other)
		{
			return base.Equals(other) && IncludeDeleted == other.IncludeDeleted;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((ProfileSearchParam)obj);
		}

		public override int GetHashCode()
		{
			return (base.GetHashCode() * 397) ^ IncludeDeleted.GetHashCode();
		}

		#endregion
	}
}
