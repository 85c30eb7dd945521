/*
 * Search filter for admin events that adds an optional event type, an optional message type and a
 * culture to the date range and search string inherited from DateRangeFilterSearchParam. Equals
 * and GetHashCode are value based, so two filters with the same criteria count as the same query.
 * Culture takes part in neither Equals nor GetHashCode.
 */
using System;
using System.Runtime.Serialization;
using log4net;
using log4net.Util;
using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Admin.Interfaces.Entities
{
	[DataContract]
	public class AdminEventSearchParam : DateRangeFilterSearchParam
	{
		public AdminEventSearchParam()
		{
			// Both filters start as null, and Equals treats a null filter as matching only another
			// null.
			EventType = new EventType?();
			MessageType = new AdminEventMessageType?();
		}

		[DataMember]
		public EventType? EventType { get; set; }

		[DataMember]
		public AdminEventMessageType? MessageType { get; set; }

		[DataMember]
		public string Culture { get; set; }

		/// <summary>
		/// Хелпер проверки на равенство фильтровых полей
		/// </summary>
		/// <param name="other">Проверяемый на равенство объект</param>
		/// <returns></returns>
		protected bool Equals(AdminEventSearchParam other)
		{
			return EventType == other.EventType && MessageType == other.MessageType
				   && base.Equals(other);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// The exact type check keeps equality symmetric, because an instance of a subclass
			// never equals an instance of the base class.
			if (obj.GetType() != this.GetType())
				return false;
			return Equals((AdminEventSearchParam)obj);
		}

		public override int GetHashCode()
		{
			int result = DateFrom.GetHashCode();
			result = (result * 397) ^ DateTo.GetHashCode();
			result = (result * 397) ^ (EventType.HasValue ? EventType.Value.GetHashCode() : 0);
			result = (result * 397) ^ (MessageType.HasValue ? MessageType.Value.GetHashCode() : 0);
			result = (result * 397) ^ (SearchString != null ? SearchString.GetHashCode() : 0);
			return result;
		}
	}
}
