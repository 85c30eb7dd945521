using System;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Transport;

namespace MelmeLin.Client.Interfaces
{
	// Идентификатор рабочего места, на котором работает компонента предоставляющая данный интерфейс
	public interface IBusinessLogic
	{
		String WorkstationSID { get; }
	}

	#region Interfaces

	/// <summary>
	/// Обработчик неперехваченных ошибок 
	/// </summary>
	public interface IErrorHandler : SYRERIX.Common.Host.Interfaces.IComponent
	{
		/// <summary>
		/// Receives errors that no other code caught, with an extra argument supplied by the
		/// caller.
		/// </summary>
		void HandleError(MelmeLin.Common.EAPException x, object Param);
	}
	
	/// <summary>
	/// Gives access to the server proxy together with the current authorization state.
	/// </summary>
	public interface ITransportManager
	{
		// Прокси для работы с сервером 
		IClientManager Proxy { get; }

		// Состояние авторизации 
		EAuthState AuthState { get; }
	}

	// Хранилище уведомлений
	public interface INotificationStore
	{
		// Добавить уведомление в хранилище
		void AddNotification(Notification Notification);

		// Добавить массив уведомлений
		void AddNotifications(Notification[] Notification);

		// Получить все уведомления из хранилища
		Notification[] GetNotifications();

		// Получить из хранилища указанное число уведомлений
		Notification[] GetNotifications(int TakeLimit);

		// Удалить уведомление из хранилища
		void RemoveNotification(Notification Notification);

		// Удалить массив уведомлений
		void RemoveNotifications(Notification[] Notifications);

		// Число уведомлений в хранилище
		int Count { get; }
	}

	#endregion
	
	/// <summary>
	/// Local store of profiles; UpdateProfiles replaces the stored set with the array given.
	/// </summary>
	public interface IProfileStore
	{
		Profile[] GetProfiles();
		void UpdateProfiles(Profile[] profiles);
	}
}
