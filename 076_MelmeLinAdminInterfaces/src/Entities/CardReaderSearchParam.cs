/*
 * Holds the filter for a card reader query, adding account system, parent container, user and two
 * flags on top of BaseSearchParam. Both constructors set AccountSystemId to 0 and ShowAllChildren
 * to true, and the second also stores the given filter parameters. Equality and the hash code both
 * start from the base class result and then fold in every field declared here.
 */
using System;
using System.Runtime.Serialization;

using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>Параметры фильтра для выборки ридеров смарт-карт</summary>
	[DataContract, KnownType(typeof(MelmeLin.Admin.Interfaces.DataObject.BaseSearchParam))]
	public class CardReaderSearchParam : BaseSearchParam
	{
		/// <summary>Идентификатор системы аккаунта.</summary>
		[DataMember]
		public int AccountSystemId { get; set; }

		/// <summary>
		/// Идентификатор родительского объекта (контейнера)
		/// </summary>
		[DataMember]
		public string ParentObjectId { get; set; }

		/// <summary>Выборка всех ридеров пользователя</summary>
		[DataMember]
		public bool ShowAllChildren { get; set; }

		/// <summary>Выборка удаленных ридеров пользователя</summary>
		[DataMember]
		public bool IncludeDeleted { get; set; }

		/// <summary>Идентификатор пользователя.</summary>
		[DataMember]
		public int? UserId { get; set; }
		/// <summary>
		/// Конструктор
		/// </summary>
		public CardReaderSearchParam()
        {
			AccountSystemId = 0;
			ShowAllChildren = true;
        }
        public CardReaderSearchParam(FilterParameter[] filterParameter)
        {
           	FilterParameter = filterParameter;
			AccountSystemId = 0;
			ShowAllChildren = true;
        }
        protected bool Equals(CardReaderSearchParam other)
        {
            // The static string.Equals accepts a null ParentObjectId on either side, and two null
            // UserId values compare as equal.
            return base.Equals(other) && AccountSystemId == other.AccountSystemId && string.Equals(ParentObjectId, other.ParentObjectId) && ShowAllChildren == other.ShowAllChildren && IncludeDeleted == other.IncludeDeleted && UserId == other.UserId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requiring the exact runtime type means a subclass instance never equals this type,
            // even with matching fields.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((CardReaderSearchParam)obj);
        }

        public override int GetHashCode()
        {
            // unchecked makes the multiply-by-397 chain wrap on overflow instead of throwing,
            // whatever the project's overflow setting.
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ AccountSystemId;
                hashCode = (hashCode * 397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ShowAllChildren.GetHashCode();
                hashCode = (hashCode * 397) ^ IncludeDeleted.GetHashCode();
                // A null UserId hashes to 0.
                hashCode = (hashCode * 397) ^ UserId.GetHashCode();
                return hashCode;
            }
        }
    }
}
