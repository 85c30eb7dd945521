/*
 * Filter for searching the alerts page: alert type, object type, object id and a new-only flag, on
 * top of the inherited date range and search string. Equals and GetHashCode agree on these fields,
 * so equal filters get equal hashes. Culture is ignored by both.
 */
using System.Runtime.Serialization;

using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>
	/// Параметры для поиска страницы событий
	/// </summary>
	[DataContract]
	public class AlertSearchParameter : DateRangeFilterSearchParam
	{
		/// <summary>
		/// The defaults select every alert type and every object type, but only new alerts.
		/// </summary>
		public AlertSearchParameter()
		{
			AlertType = AlertType.All;
			AlertObjectType = AlertObjectType.All;
			ShowOnlyNew = true;
		}

		[DataMember]
		public AlertType AlertType { get; set; }
		[DataMember]
		public AlertObjectType AlertObjectType { get; set; }
		[DataMember]
		public int ObjectId { get; set; }
		[DataMember]
		public bool? ShowOnlyNew { get; set; }
		[DataMember]
		public string Culture { get; set; }

		/// <summary>
		/// Хелпер проверки на равенство фильтровых полей
		/// </summary>
		/// <param name="other">Проверяемый на равенство объект</param>
		/// <returns></returns>
		protected bool Equals(AlertSearchParameter other)
		{
			return AlertType == other.AlertType && AlertObjectType == other.AlertObjectType 
				&& ObjectId == other.ObjectId && ShowOnlyNew == other.ShowOnlyNew 
				&& base.Equals(other);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType() != this.GetType())
				return false;
			return Equals((AlertSearchParameter)obj);
		}

		public override int GetHashCode()
		{
				// Each step multiplies the result by 397 and XORs in the hash of the next field,
				// wrapping on overflow in the default unchecked context. A null ShowOnlyNew adds
				// 0, and so does false, so those two give the same hash while Equals still tells
				// them apart.
				int result = AlertType.GetHashCode();
				result = (result * 397) ^ AlertObjectType.GetHashCode();
				result = (result * 397) ^ ObjectId.GetHashCode();
				result = (result * 397) ^ (ShowOnlyNew.HasValue ? ShowOnlyNew.Value.GetHashCode() : 0);
				result = (result * 397) ^ DateFrom.GetHashCode();
				result = (result * 397) ^ DateTo.GetHashCode();
				result = (result * 397) ^ (SearchString != null ? SearchString.GetHashCode() : 0);
				return result;
		}
	}
}
