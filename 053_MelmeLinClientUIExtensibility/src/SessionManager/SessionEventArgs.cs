using System;
using System.Windows.Forms;

namespace MelmeLin.Client.UI.Extensibility.SessionManager
{
	public class SessionAuthInfoEventArgs : EventArgs
	{
		public Transport.STS.StsAuthenticateInfo AuthInfo { get; set; }
	}

	public class SessionCurrentStateEventArgs : SessionAuthInfoEventArgs
	{
		public ESessionState CurrentState;

		/// <summary>
		/// AuthInfo is left unset here and is null until a caller assigns it.
		/// </summary>
		public SessionCurrentStateEventArgs(ESessionState currentState)
		{
			CurrentState = currentState;
		}

		public override string ToString()
		{
			return string.Format("CurrentState: {0}", CurrentState);
		}
	}

	/// <summary>
	/// Состояние сессии
	/// </summary>
	public class SessionStateEventArgs : SessionCurrentStateEventArgs
	{
		public ESessionState LastState;

		public SessionStateEventArgs(ESessionState currentState, ESessionState lastState)
			: base(currentState)
		{
			LastState = lastState;
		}
	}

	/// <summary>
	/// Состояние и возможная ошибка
	/// </summary>
	public class SessionStateErrorArgs : SessionStateEventArgs
	{
		public Exception Error;
		public EOpenSessionReason? OpenSessionReason;

		/// <summary>
		/// Error defaults to null, meaning the step ended without an exception.
		/// </summary>
		public SessionStateErrorArgs(ESessionState currentState, ESessionState lastState, Exception e = null)
			:base (currentState, lastState)
		{
			Error = e;
		}

		/// <summary>
		/// Было ли выполнено отменяемое действие полностью
		/// </summary>
		public bool Canceled { get; set; }
		/// <summary>
		/// Причина из-за которой отмена действия возможна или была выполнена
		/// Например невозможность завершить сессию из-за отсутствия связи с сервером
		/// и последующий пропуск шага отключения как отмена данного действия
		/// То есть для Canceled значение должно быть одинаковым для всех действий в текущей серии
		/// Если необходимо для последующих действий делать отмену
		/// </summary>
		public string CancelReason { get; set; }

		public override string ToString()
		{
			return string.Format("CurrentState: {0}, LastState: {1}, Error: {2} Canceled: {3}",
				CurrentState, LastState, Error, Canceled);
		}
	}

	/// <summary>
	/// Данные для отображения сообщения пользователю
	/// </summary>
	public class SessionNotifyEventArgs : EventArgs
	{
		public SessionNotifyEventArgs(string message, ESessionAction sessionAction)
		{
			// An empty or null message is rejected, since FormatedMessage formats it.
			SYRERIX.Common.Helpers.CheckNullOrEmpty(message, "Message");

			_message = message;
			_sessionAction = sessionAction;
			// Info is the default icon; callers raise severity by setting IconType.
			IconType = ToolTipIcon.Info;
		}

		public ToolTipIcon IconType { get; set; }
		public string Arg1 { get; set; }
		public string Arg2 { get; set; }
		public string Arg3 { get; set; }
		public string Arg4 { get; set; }
		public string Arg5 { get; set; }
		public string FormatedMessage
		{
			// Message is a composite format string; a placeholder above {4} throws
			// FormatException, and unset args format as empty text.
			get { return string.Format(Message, Arg1, Arg2, Arg3, Arg4, Arg5); }
		}

		/// <summary>
		/// строка с плейсхолдерами
		/// </summary>
		private readonly string _message;
		public string Message { get { return _message; } }

		/// <summary>
		/// Действие после которого вызвано данное событие
		/// </summary>
		private readonly ESessionAction _sessionAction;
		public ESessionAction SessionAction { get { return _sessionAction; } }
		/// <summary>
		/// Ошибка, вызвавшя сбой действия
		/// </summary>
		public string Error { get; set; }
	}

	/// <summary>
	/// Информация о состоянии диалога аутентификации
	/// </summary>
	public class AuthDialogStateEventArgs : EventArgs
	{
		public AuthDialogStateEventArgs(bool state)
		{
			_state = state;
		}

		/// <summary>
		/// Диалог видим
		/// </summary>
		private readonly bool _state;
		/// <summary>
		/// True means the sign-in dialog is shown, false that it was hidden.
		/// </summary>
		public bool Visible { get { return _state; } }
	}

}
