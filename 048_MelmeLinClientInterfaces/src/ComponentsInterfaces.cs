/*
 * Declares two contracts for controlling a client component. IControlManager is a WCF service
 * contract whose operations can be called remotely: instance and service identity, status,
 * authorization state, start/stop/pause/continue, updates, notifications, profiles and workstation
 * commands. IDispatcher is a plain interface. Every IDispatcher member except AddRecordToEventlog
 * and ExecuteWorkstationCommand has a same-named counterpart on IControlManager, so a change to
 * one of the shared operations usually means changing both contracts.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using MelmeLin.Transport;
using SYRERIX.Common.Host;
using SYRERIX.Common.Host.Interfaces;
using MelmeLin.Common.WCF;

namespace MelmeLin.Client.Interfaces
{
	public interface IDispatcher
	{
		// Запись события в журнал
        void AddRecordToEventlog(EventLogEntryType type, string message);
        
        // Получить профили
        MelmeLin.Admin.Interfaces.Entities.Profile[] GetWorkstationProfiles();

		// Задание сессии пользователя
		void SetUserSession(string externalId);

		// Синхронизация настроек рабочей станции
		void StartWorkstationSync();

		// Возвращает Id рабочей станции, авторизованной на сервере 
		Int32? GetWorkstationAccountId();
		void SetConnectedServerName(string serverName);
		//  Команда от сервера
		MelmeLin.Admin.Interfaces.Actions.WorkstationSync.WorkstationCommandResult ExecuteWorkstationCommand(MelmeLin.Admin.Interfaces.Actions.WorkstationSync.WorkstationCommand command, TimeSpan timeout);
		
		/// <summary>
		/// The correlationId received here is what SendWorkstationCommandResult expects back with
		/// the result, pairing each answer with the command it belongs to.
		/// </summary>
		MelmeLin.Admin.Interfaces.Actions.WorkstationSync.WorkstationCommand GetWorkstationCommand(string userName, out Guid correlationId);
		void SendWorkstationCommandResult(MelmeLin.Admin.Interfaces.Actions.WorkstationSync.WorkstationCommandResult result, Guid correlationId);

		UpdateInfo GetUpdateInfo();

		void PrepareUpdate();
		void PerformUpdate(string userName);
		void CancelUpdate(string userName);
		void CheckUpdates();
		void ResetManualUpdateCheck();
		
		
	}

	/// <summary>
	/// ServiceKnownType tells the data contract serializer to call the static
	/// KnownTypeHelper.GetKnownTypes method for extra types that may travel in these messages but
	/// are not named in the signatures.
	/// </summary>
	[ServiceContract]
	[ServiceKnownType("GetKnownTypes", typeof(KnownTypeHelper))]
	public interface IControlManager
	{
		// Идентификатор запущенного экземпляра 
		[OperationContract]
		string GetInstanceID();

		// Отображаемое имя экземпляра 
		[OperationContract]
		string GetInstanceName(); 

		// Техническое имя сервера 
		[OperationContract]
		string GetServiceName(); 

		// Отображаемое имя сервера 
		[OperationContract]
		string GetServiceDisplayName();

		// Запросить состояние экземпляра
		[OperationContract]
		EComponentStatus GetStatus();

		// Для Workstation
		// Получить состояние AuthState
		[OperationContract]
		EAuthState WorkstationAuthState();		

		// Запустить компонент 
		[OperationContract]
		void Start();

		// Остановить компонент
		[OperationContract]
		void Stop();

		// Приостановить выполнение компонента
		[OperationContract]
		void Pause(); 

		// Возобновить выполнение компонента 
		[OperationContract]
		void Continue();

		// Подготовить компонент к обновлению
		[OperationContract]
		void PrepareUpdate();

		// Выполнить обновление компонента 
		[OperationContract]
		void PerformUpdate(String userName);

		// Отменить обновление компонента
		[OperationContract]
		void CancelUpdate(String userName);

		/// <summary>
		/// These update operations mirror IDispatcher.GetUpdateInfo, CheckUpdates and
		/// ResetManualUpdateCheck and are exposed over the service contract.
		/// </summary>
		[OperationContract]
		UpdateInfo GetUpdateInfo();

		[OperationContract]
		void CheckUpdates();

		[OperationContract]
		void ResetManualUpdateCheck();

		// Уведомления
		[OperationContract]
		void AddNotifications(Notification[] notifiactions);

		[OperationContract]
		MelmeLin.Admin.Interfaces.Entities.Profile[] GetWorkstationProfiles();

		[OperationContract]
		void SetUserSession(string externalId);

		[OperationContract]
		void StartWorkstationSync();
		/// <summary>
		/// The return type is nullable, so callers must handle a call that yields no account Id.
		/// </summary>
		[OperationContract]
		Int32? GetWorkstationAccountId();

		/// <summary>
		/// WCF carries the out correlationId back in the reply message alongside the returned
		/// command.
		/// </summary>
		[OperationContract]
		MelmeLin.Admin.Interfaces.Actions.WorkstationSync.WorkstationCommand GetWorkstationCommand(string userName, out Guid correlationId);
		[OperationContract]
		void SendWorkstationCommandResult(MelmeLin.Admin.Interfaces.Actions.WorkstationSync.WorkstationCommandResult result, Guid correlationId);
		[OperationContract]
		void SetConnectedServerName(String serverName);
	}
}
