using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;
using System;
using Messages = MelmeLin.Admin.Interfaces.Localization.Messages;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>Журнал событий клиентских систем.</summary>
	public class ClientEventLogView : IWrapping<ClientEventLogView>
	{
		/// <summary>
		/// Set only on copies made by Wrap, so wrapping such a copy returns it unchanged.
		/// </summary>
		protected bool m_Wrapped = false;

		#region Получаемые свойства
		/// <summary>Тип сообщения в системном журнале.</summary>
		/// <value>
		/// Тип сообщения в системном журнале.
		/// </value>
		public int EventLogType { get; set; }
		/// <summary>Тип события.</summary>
		/// <value>
		/// Тип события.
		/// </value>
		public int EventTypeId { get; set; }
		/// <summary>Дата события.</summary>
		/// <value>
		/// Дата события.
		/// </value>
		public DateTime EventDate { get; set; }
		/// <summary>Идентификатор станции.</summary>
		/// <value>
		/// Идентификатор станции.
		/// </value>
		public int WorkstationId { get; set; }
		/// <summary>NetBIOS имя рабочей станции.</summary>
		/// <value>
		/// NetBIOS имя рабочей станции.
		/// </value>
		public string NetBIOSName { get; set; }
		/// <summary>Идентификатор пользователя, войдя как который было зафиксировано событие в журнале.</summary>
		/// <value>
		/// Идентификатор пользователя, войдя как который было зафиксировано событие в журнале.
		/// </value>
		public int? UserId { get; set; }
		/// <summary>Имя пользователя, войдя как который было зафиксировано событие в журнале.</summary>
		/// <value>
		/// Имя пользователя, войдя как который было зафиксировано событие в журнале.
		/// </value>
		public string AccountName { get; set; }
		/// <summary>Строка описания события.</summary>
		/// <value>
		/// Строка описания события.
		/// </value>
		public string Description { get; set; }
		/// <summary>Строка описания исключительной ситуации.</summary>
		/// <value>
		/// Строка описания исключительной ситуации.
		/// </value>
		public string Exception { get; set; }
		/// <summary>Тип сообщения события.</summary>
		/// <value>
		/// Тип сообщения события.
		/// </value>
		public int NotificationType { get; set; }
		/// <summary>Название приложения.</summary>
		/// <value>
		/// Название приложения.
		/// </value>
		public string ApplicationTitle { get; set; }
		/// <summary>Имя категории события.</summary>
		/// <value>
		/// Имя категории события.
		/// </value>
		public string EventCategoryName { get; set; }
		/// <summary>Код категории события.</summary>
		/// <value>
		/// Код категории события.
		/// </value>
		public string EventCategoryCode { get; set; }
		/// <summary>Уникальный идентификатор приложения.</summary>
		/// <value>
		/// Уникальный идентификатор приложения.
		/// </value>
		public Guid? ApplicationId { get; set; }
		/// <summary>Имя хоста с приложением ЕАП.</summary>
		/// <value>
		/// Имя хоста с приложением ЕАП.
		/// </value>
		public string Hostname { get; set; }
		/// <summary>Уникальный идентификатор записи в журнале.</summary>
		/// <value>
		/// Уникальный идентификатор записи в журнале.
		/// </value>
		public long Id { get; set; }
		/// <summary>Данные события.</summary>
		/// <value>
		/// Данные события.
		/// </value>
		public string EventData { get; set; }
		/// <summary>Аргумент 1 события.</summary>
		/// <value>
		/// Аргумент 1 события.
		/// </value>
		public string Arg1 { get; set; }
		/// <summary>Аргумент 2 события.</summary>
		/// <value>
		/// Аргумент 2 события.
		/// </value>
		public string Arg2 { get; set; }
		/// <summary>Аргумент 3 события.</summary>
		/// <value>
		/// Аргумент 3 события.
		/// </value>
		public string Arg3 { get; set; }
		/// <summary>Аргумент 4 события.</summary>
		/// <value>
		/// Аргумент 4 события.
		/// </value>
		public string Arg4 { get; set; }
		/// <summary>NetBios-имя учетной системы пользователя.</summary>
		/// <value>
		/// NetBios-имя учетной системы пользователя.
		/// </value>
		public string UserAccountSystemName { get; set; }
		/// <summary>Имя клиентского хоста.</summary>
		/// <value>
		/// Имя клиентского хоста.
		/// </value>
		public string ClientHostname { get; set; }
		#endregion

		/// <summary>Формирует <see cref="ClientEventLogView" />, обернутый в <c>ClientEventLogView</c> для использования в наследуемых подсистемах учета.</summary>
		/// <returns><c>ClientEventLogView</c>-оболочка.</returns>
		public ClientEventLogView Wrap()
		{
			if (m_Wrapped) return this;

			// Copies every field. This type has no navigation properties, so the copy is complete.
			return new ClientEventLogView
			{
				m_Wrapped = true,
				EventLogType = EventLogType,
				EventTypeId = EventTypeId,
				EventDate = EventDate,
				WorkstationId = WorkstationId,
				NetBIOSName = NetBIOSName,
				UserId = UserId,
				AccountName = AccountName,
				Description = Description,
				Exception = Exception,
				NotificationType = NotificationType,
				ApplicationId = ApplicationId,
				ApplicationTitle = ApplicationTitle,
				EventCategoryCode = EventCategoryCode,
				EventCategoryName = EventCategoryName,
				Hostname = Hostname,
				Id = Id,
				EventData = EventData,
				Arg1 = Arg1,
				Arg2 = Arg2,
				Arg3 = Arg3,
				Arg4 = Arg4,
				UserAccountSystemName = UserAccountSystemName,
				ClientHostname = ClientHostname
			};
		}

		#region Дополнительные свойства
		/// <summary>Тип события.</summary>
		/// <value>
		/// Тип события.
		/// </value>
		public EventType EventType { get { return (EventType)this.EventTypeId; } }
		/// <summary>Массив аргументов события.</summary>
		/// <value>
		/// Массив аргументов события.
		/// </value>
		public string[] Args
		{
			// Always four elements in Arg1..Arg4 order, some possibly null, and built fresh on
			// each read. Edits to the returned array are not stored.
			get
			{
				return new string[]
					{
						this.Arg1,
						this.Arg2,
						this.Arg3,
						this.Arg4,
					};
			}
			set
			{
				// null clears all four. Missing elements become null, and anything past the fourth
				// is ignored.
				if (value == null)
					this.Arg1 = this.Arg2 = this.Arg3 = this.Arg4 = null;
				else
				{
					this.Arg1 = value.Length > 0 ? value[0] : null;
					this.Arg2 = value.Length > 1 ? value[1] : null;
					this.Arg3 = value.Length > 2 ? value[2] : null;
					this.Arg4 = value.Length > 3 ? value[3] : null;
				}
			}
		}
		#endregion

		/// <summary>Зачение параметра " максимальная длина отображения одного аргумента события ".</summary>
		public const int MaxArgSize = 200;

		/// <summary>Форматирование записи для отображения на GUI.</summary>
		/// <param name="messageType">Тип записи, получаемый функцией GetEventMessageType.</param>
		/// <param name="args">Массив деталей записи.</param>
		/// <returns>Строка для отображения на GUI.</returns>
		public static string Format(Enum messageType, params object[] args)
		{
			// A message type with no localized text formats to an empty string.
			string format = LocalizedEnumConverter.ConvertToString(messageType);
			if (string.IsNullOrEmpty(format))
				return string.Empty;

			// A format that does not fit the arguments, such as "{4}" with four arguments or an
			// unmatched brace, gives "Unknown" instead of throwing.
			try
			{
				return string.Format(format, args);
			}
			catch
			{
				return "Unknown";
			}
		}

		/// <summary>Форматированное сообщение с тегами для гиперссылок.</summary>
		public string MessageTagged
		{
			get
			{
				// Built on first read and kept. Changing NotificationType, EventCategoryCode or
				// the arguments afterwards leaves the cached text as it was.
				if (_messageTagged == null)
				{
					// The key uses the runtime type, so entries registered for ClientEventLog do
					// not apply to this view. Unmapped categories fall back to
					// Transport.NotificationType, and values not named in the enum are still
					// converted.
					var key = new EnumMapKey(GetType(), this.EventCategoryCode);
					Enum messageType = Enum.ToObject(Object2EnumMapper.GlobalInstance.GetEnumTypeOrNull(key) ?? typeof(Transport.NotificationType), this.NotificationType)
						as Enum;
					// Args always passes four strings, one for each of {0} to {3}.
					_messageTagged = ClientEventLogView.Format(messageType, this.Args);
				}
				return _messageTagged;
			}
		}
		private string _messageTagged = null;

		/// <summary>Форматированное сообщение без тегов для гиперссылок.</summary>
		public string Message
		{
			get
			{
				// The plain text is derived from MessageTagged once and cached. It never changes
				// after the first read.
				if (_message == null)
					_message = ObjectLink.ParseToPlainText(this.MessageTagged);
				return _message;
			}
		}
		private string _message = null;

		#region SortParameters
		/// <summary>Свойство сортировки по дате события.</summary>
		public const string SortPropertyEventDate = "EventDate";
		/// <summary>Свойство сортировки по логину пользователя вошедшего в систему.</summary>
		public const string SortPropertyAccountName = "AccountName";
		/// <summary>Свойство сортировки по NetBIOS-имени рабочей станции.</summary>
		public const string SortPropertyNetBIOSName = "NetBIOSName";
		/// <summary>Свойство сортировки по имени клиентского хоста.</summary>
		public const string SortPropertyClientHostname = "ClientHostname";
		/// <summary>Описание параметров сортировки.</summary>
		public static readonly SortPropertyInfo[] SortParameters = new SortPropertyInfo[] 
			{
			/* 00 */ new SortPropertyInfo(SortPropertyEventDate,
										  Messages.I_EAP_COMMON_EVENT_TIME) { DefaultSort = true, VisibleIndex = 1, Asc = false },
			/* 01 */ new SortPropertyInfo(SortPropertyNetBIOSName,
										  Messages.I_EAP_COMMON_WS_NAME) { VisibleIndex = 2, AllowSort = false },
			/* 02 */ new SortPropertyInfo(SortPropertyAccountName,
										  Messages.I_EAP_COMMON_PLAN_EVENT_TIME) { VisibleIndex = 3, AllowSort = false },
			/* 03 */ new SortPropertyInfo("App",
										  MelmeLin.Common.Localization.Messages.I_EAP_COMMON_APPLICATION) { VisibleIndex = 4, AllowSort = false },
			/* 04 */ new SortPropertyInfo("EventCategoryCode", "EventCategoryCode",
										  MelmeLin.Common.Localization.Messages.I_EAP_COMMON_CATEGORY, typeof(System.Collections.Generic.Dictionary<string, string>)) { VisibleIndex = 5, AllowSort = false },
			/* 05 */ new SortPropertyInfo("Message",
										  MelmeLin.Common.Localization.Messages.I_EAP_COMMON_DESCRIPTION) { VisibleIndex = 6, AllowSort = false },
			/* 06 */ new SortPropertyInfo(SortPropertyClientHostname,
										  MelmeLin.Common.Localization.Messages.I_EAP_COMMON_CLIENT_HOST_NAME) { VisibleIndex = 7, AllowSort = false }
			};
		#endregion SortParameters
	}
}
