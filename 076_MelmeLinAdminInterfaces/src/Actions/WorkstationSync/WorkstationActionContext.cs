using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
	/// <summary>
	/// Carries synchronization state between client and server. Every member marked DataMember
	/// survives the round trip, while plain fields do not.
	/// </summary>
	[DataContract]
	public class WorkstationActionContext : ActionContext
	{
		/// <summary>
		/// The report list starts empty so items can be added without a null check. A deserialized
		/// instance may still carry null here.
		/// </summary>
		public WorkstationActionContext()
		{
			ReportItems = new List<WorkstationSyncReportItem>();
		}

		/// <summary>
		/// Идентификатор пользователя (работа синхронизации на стороне Workstation осуществляется от имени пользователя)
		/// </summary>
		[DataMember]
		public int? UserId { get; set; }

		/// <summary>
		/// Список элементов отчета синхронизации Workstation (передается между клиентом и сервером)
		/// </summary>
		[DataMember]
		public List<WorkstationSyncReportItem> ReportItems { get; set; }

		/// <summary>
		/// Имя текущего профиля подключения (нужно для ситуации, когда клиент подключается к Торговому серверу, а лицензия регистрируется на УЦ)
		/// </summary>
		[DataMember]
		public string ProfileName { get; set; }

		/// <summary>
		/// Время в секундах между активациями синхронизации в случае ошибки
		/// </summary>
		[DataMember]
		public int? SyncPeriod { get; set; }

		/// <summary>
		/// Serialized with the context so the count persists across synchronization rounds.
		/// </summary>
		[DataMember]
		public int RepeatedSyncCount { get; set; }
		
		/// <summary>
		/// Состояние дополнительного автомата синхронизации, реализованного в рамках одного шага синхронизации
		/// </summary>
		[DataMember]
		public WorkstationSyncInternalStage WorkstationSyncInternalStage { get; set; }

		/// <summary>
		/// Список объектов установленных цепочек УЦ, используется при обработке списка обновлений
		/// (для токенов *не Rutoken ЭЦП PKI*)
		/// </summary>
		[DataMember]
		public ICollection<InstalledCertificateObject> InstalledCertificateObjects { get; set; }

		/// <summary>
		/// Список локальных пользователей, зарегистрированных на текущей машине (предполагается, что лицензия привязана к доменному пользователю, а сессия
		/// пользователя -- к локальному, и поэтому имя лицензии состоит из комбинации имени доменного и локально пользователя для первоначлаьной регистрации)
		/// </summary>
		[DataMember]
		public IList<string> UserNames { get; set; }

		/// <summary>
		/// Имя последнего локального пользователя, с которым Workstation успешно отработал на текущем круге синхронизации
		/// </summary>
		[DataMember]
		public string CurrentUserName { get; set; }

		/// <summary>
		/// Переходит в начало списка локальных пользователей
		/// </summary>
		public void ResetCurrentUser()
		{
			// Null means "before the first user", so the next MoveNextUser call starts from the
			// head of the list.
			CurrentUserName = null;
		}

		/// <summary>
		/// Переходит к следующему локальному пользователю в списке локальных пользователей (возвращает признак того, что переход был осуществлен)
		/// </summary>
		/// <returns></returns>
		public bool MoveNextUser()
		{
			// A null or empty list never moves, and it leaves CurrentUserName unchanged.
			if (UserNames == null || !UserNames.Any()) return false;
			// From the "before first" state, the first name becomes current.
			if (CurrentUserName == null)
			{
				CurrentUserName = UserNames.First();
				return true;
			}
			// IndexOf finds the first match, so with duplicate names the walk resumes after the
			// first copy.
			int userIndex = UserNames.IndexOf(CurrentUserName);
			// Past the last user, or when the current name is no longer in the list, the position
			// resets to null and false is returned. For example, with ["a","b"] and current "b",
			// the result is null and false.
			if (userIndex >= 0 && userIndex + 1 < UserNames.Count())
			{
				CurrentUserName = UserNames[userIndex + 1];
				return true;
			}
			CurrentUserName = null;
			return false;
		}
	}
}
