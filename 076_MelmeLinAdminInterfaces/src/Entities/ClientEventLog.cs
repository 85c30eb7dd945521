using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;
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
	public class ClientEventLog : IWrapping<ClientEventLog>, ISyslogEntry, INotificationEvent
	{
		/// <summary>
		/// Set only on copies made by Wrap, so wrapping such a copy returns it unchanged.
		/// </summary>
		protected bool m_Wrapped = false;

		#region Получаемые свойства
		/// <summary>Уникальный идентификатор записи.</summary>
		/// <value>
		/// Уникальный идентификатор записи.
		/// </value>
		public long Id { get; set; }
		/// <summary>Тип события.</summary>
		/// <value>
		/// Тип события.
		/// </value>
		public int EventLogType { get; set; }
		/// <summary>Дата события.</summary>
		/// <value>
		/// Дата события.
		/// </value>
		public DateTime EventDate { get; set; }
		/// <summary>Идентификатор рабочей станции, на которой возникло событие.</summary>
		/// <value>
		/// Идентификатор рабочей станции, на которой возникло событие.
		/// </value>
		public int WorkstationId { get; set; }
		/// <summary>Идентификатор пользователя, от которого возникло событие.</summary>
		/// <value>
		/// Идентификатор пользователя, от которого возникло событие.
		/// </value>
		public int? UserId { get; set; }
		/// <summary>Тип сообщения события.</summary>
		/// <value>
		/// Тип сообщения события.
		/// </value>
		public int NotificationType { get; set; }
		/// <summary>Строка описания события.</summary>
		/// <value>
		/// Строка описания события.
		/// </value>
		public string Description { get; set; }
		/// <summary>Уникальный идентификатор сервера ЕАП, от которого возникло событие.</summary>
		/// <value>
		/// Уникальный идентификатор сервера ЕАП, от которого возникло событие.
		/// </value>
		public int? ServerId { get; set; }
		/// <summary>Тип события.</summary>
		/// <value>
		/// Тип события.
		/// </value>
		public int EventTypeId { get; set; }
		/// <summary>Строка описания исключительной ситуации.</summary>
		/// <value>
		/// Строка описания исключительной ситуации.
		/// </value>
		public string Exception { get; set; }
		/// <summary>Уникальный идентификатор приложения, от которого возникло событие.</summary>
		/// <value>
		/// Уникальный идентификатор приложения, от которого возникло событие.
		/// </value>
		public Guid? ApplicationId { get; set; }
		/// <summary>Код категории события.</summary>
		/// <value>
		/// Код категории события.
		/// </value>
		public string EventCategoryCode { get; set; }
		/// <summary>Имя хоста с приложением ЕАП, на котором возникло событие.</summary>
		/// <value>
		/// Имя хоста с приложением ЕАП, на котором возникло событие.
		/// </value>
		public string Hostname { get; set; }
		/// <summary>Данные события.</summary>
		/// <value>
		/// Данные события.
		/// </value>
		public string EventData { get; set; }
		/// <summary>Arg1.</summary>
		public string Arg1 { get; set; }
		/// <summary>Arg2.</summary>
		public string Arg2 { get; set; }
		/// <summary>Arg3.</summary>
		public string Arg3 { get; set; }
		/// <summary>Arg4.</summary>
		public string Arg4 { get; set; }
		/// <summary>Имя клиентского хоста, от которого возникло событие.</summary>
		/// <value>
		/// Имя клиентского хоста, от которого возникло событие.
		/// </value>
		public string ClientHostname { get; set; }
		/// <summary>Приложение, от которого возникло событие.</summary>
		/// <value>
		/// Приложение, от которого возникло событие.
		/// </value>
		public virtual Application Application { get; set; }
		/// <summary>Категория события.</summary>
		/// <value>
		/// Категория события.
		/// </value>
		public virtual EventCategory EventCategory { get; set; }
		/// <summary>Пользователь, от которого возникло событие.</summary>
		/// <value>
		/// Пользователь, от которого возникло событие.
		/// </value>
		public virtual UserEntity User { get; set; }
		/// <summary>Рабочая станция, на которой возникло событие.</summary>
		/// <value>
		/// Рабочая станция, на которой возникло событие.
		/// </value>
		public virtual WorkstationEntity Workstation { get; set; }
		#endregion

		/// <summary>Формирует объект, обернутый в <c>BaseObject</c> для использования в наследуемых подсистемах учета.</summary>
		/// <returns><c>BaseObject</c>-оболочка.</returns>
		public ClientEventLog Wrap()
		{
			// Copies the scalar fields and display names. User and Workstation are not carried to
			// the copy.
			if (m_Wrapped) return this;

			var w = new ClientEventLog();
			w.m_Wrapped = true;
			w.Id = Id;
			w.EventLogType = EventLogType;
			w.EventDate = EventDate;
			w.WorkstationId = WorkstationId;
			w.UserId = UserId;
			w.NotificationType = NotificationType;
			w.Description = Description;
			w.ServerId = ServerId;
			w.EventTypeId = EventTypeId;
			w.Exception = Exception;
			w.ApplicationId = ApplicationId;
			w.EventCategoryCode = EventCategoryCode;
			w.EventCategoryName = EventCategoryName;
			w.Hostname = Hostname;
			w.ClientHostname = ClientHostname;
			w.EventData = EventData;
			w.UserAccountSystemName = UserAccountSystemName;
			w.NetBIOSName = NetBIOSName;
			w.ApplicationTitle = ApplicationTitle;
			w.AccountName = AccountName;
			w.Arg1 = Arg1;
			w.Arg2 = Arg2;
			w.Arg3 = Arg3;
			w.Arg4 = Arg4;
			// The application and category on the copy are their own wrapped copies, never the
			// original objects.
			if (this.Application != null)
				w.Application = this.Application.Wrap();
			if (this.EventCategory != null)
				w.EventCategory = this.EventCategory.Wrap();
			w.Workstation = null;
			return w;
		}

		/// <summary>Форматирование записи для отображения на GUI.</summary>
		/// <param name="messageType">Тип записи, получаемый функцией GetEventMessageType.</param>
		/// <param name="args">Массив деталей записи</param>
		/// <returns>Строка для отображения на GUI</returns>
		public static string Format(Enum messageType, params object[] args)
		{
			// The localized text of messageType serves as the format string. With no text the
			// result is empty rather than the raw code.
			string format = LocalizedEnumConverter.ConvertToString(messageType);
			if (string.IsNullOrEmpty(format))
				return string.Empty;

			// Any formatting failure, such as a placeholder beyond the supplied arguments or a
			// stray brace, yields "Unknown" instead of an exception. Example: with four arguments,
			// "{0}" to "{3}" work, "{4}" gives "Unknown", and a null argument prints as empty.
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
				// Computed once and cached. Later changes to NotificationType, EventCategoryCode
				// or Arg1..Arg4 do not refresh it.
				if (_messageTagged == null)
				{
					// The message enum is found by this object's runtime type plus its category
					// code, so each type needs its own mapper entries. Without an entry,
					// NotificationType is read as Transport.NotificationType. Enum.ToObject also
					// accepts values that are not named in the enum.
					var key = new EnumMapKey(GetType(), this.EventCategoryCode);
					Enum messageType = Enum.ToObject(Object2EnumMapper.GlobalInstance.GetEnumTypeOrNull(key) ?? typeof(Transport.NotificationType), this.NotificationType)
						as Enum;
					// Args always supplies four strings, filling {0} to {3}.
					_messageTagged = ClientEventLog.Format(messageType, this.Args);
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
				// Link tags are stripped from MessageTagged. The result is cached on first read
				// and never refreshed.
				if (_message == null)
					_message = ObjectLink.ParseToPlainText(this.MessageTagged);
				return _message;
			}
		}
		private string _message = null;

		/// <summary>Логин пользователя.</summary>
		/// <remarks>Пока копируется поле AccountName, так как там в нашем случае всегда логин.</remarks>
		public string UserName { get { return this.AccountName; } }
		/// <summary>Тип сообщения в системном журнале.</summary>
		/// <remarks>Просто возвращает свойство NotificationType.</remarks>
		public int EventMessageId { get { return this.NotificationType; } }
		/// <summary>Тип записи в журнале регистрации событий.</summary>
		/// <remarks>Всегда EventMessageType.Application.</remarks>
		public EventMessageType EventMessageType { get { return EventMessageType.ClientEventLog; } }
		/// <summary>Аргументы сообщения.</summary>
		/// <remarks>Собирает массив строк из 4-х полей Arg1..Arg4.</remarks>
		public string[] Args
		{
			// Always four elements in Arg1..Arg4 order, some possibly null. A new array is built
			// on every read, so writing into it does not change the entry.
			get
			{
				return new string[] {
					this.Arg1,
					this.Arg2,
					this.Arg3,
					this.Arg4
				};
			}
			set
			{
				// null clears all four. A shorter array nulls the missing ones, and elements past
				// the fourth are dropped.
				if (value == null)
					this.Arg4 = this.Arg3 = this.Arg2 = this.Arg1 = null;
				else
				{
					this.Arg1 = value.Length > 0 ? value[0] : null;
					this.Arg2 = value.Length > 1 ? value[1] : null;
					this.Arg3 = value.Length > 2 ? value[2] : null;
					this.Arg4 = value.Length > 3 ? value[3] : null;
				}
			}
		}
		/// <summary>Название учетной записи.</summary>
		public string AccountName { get; set; }
		/// <summary>NetBIOS-имя учетной записи пользователя.</summary>
		public string UserAccountSystemName { get; set; }
		/// <summary>Заголовок приложения.</summary>
		public string ApplicationTitle { get; set; }
		/// <summary>NetBIOS-имя рабочей станции.</summary>
		public string NetBIOSName { get; set; }
		/// <summary>Имя категории события.</summary>
		public string EventCategoryName { get; set; }

		#region SortParameters
		/// <summary>Свойство сортировки по дате события.</summary>
		/// <remarks>
		/// Используется при клиентской сортировке событий по дате.
		/// </remarks>
		public const string SortPropertyEventDate = "EventDate";
		/// <summary>Описание параметров сортировки.</summary>
		public static readonly SortPropertyInfo[] SortParameters = new SortPropertyInfo[] 
			{
			/* 00 */ new SortPropertyInfo(SortPropertyEventDate,
										  Messages.I_EAP_COMMON_EVENT_TIME) { DefaultSort = true, VisibleIndex = 1, Asc = false },
			/* 01 */ new SortPropertyInfo("NetBIOSName",
										  Messages.I_EAP_COMMON_WS_NAME) { VisibleIndex = 2, AllowSort = false },
			/* 02 */ new SortPropertyInfo("AccountName",
										  Messages.I_EAP_COMMON_PLAN_EVENT_TIME) { VisibleIndex = 3, AllowSort = false },
			/* 03 */ new SortPropertyInfo("App",
										  MelmeLin.Common.Localization.Messages.I_EAP_COMMON_APPLICATION) { VisibleIndex = 4, AllowSort = false },
			/* 04 */ new SortPropertyInfo("EventCategoryCode", "EventCategoryCode",
										  MelmeLin.Common.Localization.Messages.I_EAP_COMMON_CATEGORY, typeof(System.Collections.Generic.Dictionary<string, string>)) { VisibleIndex = 5, AllowSort = false },
			/* 05 */ new SortPropertyInfo("Message",
										  MelmeLin.Common.Localization.Messages.I_EAP_COMMON_DESCRIPTION) { VisibleIndex = 6, AllowSort = false },
			/* 06 */ new SortPropertyInfo("ClientHostname",
										  MelmeLin.Common.Localization.Messages.I_EAP_COMMON_CLIENT_HOST_NAME) { VisibleIndex = 7, AllowSort = false }
			};
		#endregion SortParameters
	}
}
