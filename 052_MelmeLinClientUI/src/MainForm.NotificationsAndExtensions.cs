using System;
using System.Diagnostics;
using System.Resources;
using System.Security.Principal;
using System.Windows.Forms;
using System.Text;

using SYRERIX.Common.UI;
using MelmeLin.Common.WCF.Extensions;
using MelmeLin.Common;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common.UI.Extensions;
using MelmeLin.Transport;
using MelmeLin.Transport.STS;
using MelmeLin.Common.Localization;

namespace MelmeLin.Client.UI
{
	public partial class MainForm : SPIForm, IClientUIExtensionSite
	{
		#region Tray notification area part
		/// <summary>
		/// отображает сообщение (текст) с иконкой в области уведомлений
		/// </summary>
		/// <param name="message">текст</param>
		/// <param name="icon">иконка</param>
		/// <param name="ex">исключение, связанное с сообщением</param>
		/// <param name="addToEventLog">записать в логи во eventlog</param>
		/// <param name="explicitShow">явный показ (вывод по требованию пользователя)</param>
		/// <param name="calledByUser">ошибка вызвана действием пользователя</param>
        private void ShowSmartBalloonTip(string message, ToolTipIcon icon, Exception ex = null, bool addToEventLog = true, bool explicitShow = false, bool calledByUser = true)
		{
			ShowBalloonTip(5000, Localization.Messages.E_EAP_AGENT_CAPTION, message, icon,
				ex, explicitShow, calledByUser);

			// запись ошибок в event log
			// записываются только ошибки и предупреждения
			if (addToEventLog)
			{
				AddErrorWarningRecordToEventlog(icon, message);
			}
		}
		/// <summary>
		/// Запись ошибок и предупреждений в журнал
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="message"></param>
		private void AddErrorWarningRecordToEventlog(ToolTipIcon icon, string message)
		{
			// Info and None icons are filtered out here, although AddRecordToEventlog itself could
			// map them to Information entries.
			if (icon == ToolTipIcon.Warning || icon == ToolTipIcon.Error)
			{
				AddRecordToEventlog(icon, message);
			}
		}
		/// <summary>
		/// Добавление записи в журнал
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="message"></param>
		private void AddRecordToEventlog(ToolTipIcon icon, string message)
		{
			EventLogEntryType t;
			switch (icon)
			{
				case ToolTipIcon.Error:
					t = EventLogEntryType.Error;
					break;
				case ToolTipIcon.Warning:
					t = EventLogEntryType.Warning;
					break;
				case ToolTipIcon.Info:
				case ToolTipIcon.None:
					t = EventLogEntryType.Information;
					break;
				// Any icon value outside the four known ones writes nothing at all.
				default:
					return;
			}

			// дополняем информацию об имени сервера EAPMaster, что бы при проблемах можно было идентифицировать ПК, к которому относится сообщение.
			try
			{
                string remoteMachineName = ClientMachineNameContext.GetInstance().RemoteMachineName;
				if (string.IsNullOrEmpty(remoteMachineName))
					remoteMachineName = Localization.Messages.MainForm_ServerNameUnknown;

				// The server name is appended after the balloon has already shown the message, so
				// only the event log entry carries it; an empty name becomes the localized
				// "unknown" text instead of a blank value.
				message += string.Format("\n\n{0}: {1}", Localization.Messages.MainForm_ServerName, remoteMachineName);

				Logger.Debug("Lets add record to eventlog");
				// пишем по категории UsingHardwareTokens
				AgentEventLog.WriteEntry(message, t, 2000, EVENTLOG_CATEGORY_ID);
				Logger.Debug("Record added");
			}
			catch(Exception ex)
			{
				Logger.ErrorFormat("Write to eventlog failed with exception '{0}'", ex.Message);
			}		
		}

		/// <summary>
		/// Инициализация и установка сообщения на иконку ПК
		/// </summary>
		private string TrayToolTip
		{
			set
			{
			}
		}
		/// <summary>
		/// Отправка события о запуске ПК
		/// </summary>
		private void AddClientStartNotification()
		{
			Notification n = new Notification();
			n.EventCategotyCode = EventCategoriesMap.CLIENT_UI;
            n.Type = (int)NotificationType.ClientAgentStart;
			// The list is shared with SendLocalNotifications, so it is only touched under this
			// lock; the notice waits here until a connected send takes it.
			lock (m_NotificationsToSend)
			{
				m_NotificationsToSend.Add(n);
			}
		}
		/// <summary>
		/// Добавление записи об события токена в eventlog
		/// Работает только для уведомлений относящихся к работе с сервером
		/// </summary>
		/// <param name="cType"></param>
		/// <param name="Args"></param>
		private void AddTokenRecordToEventLogByNotificationType(int cType, params object[] Args)
		{
			// The localized enum text is used as the format string, so Args must supply every
			// placeholder it contains, or string.Format throws FormatException.
			string msg = string.Format(
			LocalizedEnumConverter.ConvertToString(Enum.ToObject(typeof(NotificationType), cType) as Enum), Args);

			// Token notices always go in as warnings, whatever the notification type.
			AddRecordToEventlog(ToolTipIcon.Warning, msg);			
		}
		/// <summary>
		/// показ сообщения из соседнего потока
		/// </summary>
		/// <param name="timeout"></param>
		/// <param name="tipTitle"></param>
		/// <param name="tipText"></param>
		/// <param name="tipIcon"></param>
		/// <param name="ex"></param>
		/// <param name="explicitShow"></param>
		/// <param name="calledByUser"></param>
		public void ShowBalloonTip(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon, Exception ex, bool explicitShow, bool calledByUser)
		{
			notifyTrayIcon.BalloonTipTitle = tipTitle;
			notifyTrayIcon.BalloonTipText = tipText;
			notifyTrayIcon.BalloonTipIcon = tipIcon;
			ShowTrayNotification(timeout, tipTitle, tipText, tipIcon, ex, explicitShow, calledByUser);
		}
		#endregion

		#region private methods
		#region operation with message
		/// <summary>
		/// запись сообщения об ошибке
		/// </summary>
		/// <param name="message">текст</param>
		/// <param name="ex">связанное исключение</param>
		private void SetLastError(string message, Exception ex)
		{
			m_LastError = ex;
			m_LastErrorMessage = message;
			// A new error is marked as not yet shown, and its creation time is recorded.
			m_LastErrorShown = false;
			m_LastErrorCreated = DateTime.Now;
		}
		#endregion

		#region Тайтл окна
		/// <summary>
		/// Установка надписи на заголовке окна с информацией о пользователе
		/// </summary>
		/// <param name="userName"></param>
		private void SetTitle(string userName)
		{
			StringBuilder sbTitle = new StringBuilder(Localization.Messages.E_EAP_AGENT_CLIENT_NAME);
			// A null or empty name leaves just the client name, with no empty brackets.
			if (!string.IsNullOrEmpty(userName))
				sbTitle.AppendFormat(" ({0})", userName);
			Text = sbTitle.ToString();
		}
		/// <summary>
		/// Выводит информацию об аутентификации пользователя
		/// </summary>
		/// <param name="info"></param>
		private void SetAuthInfo(StsAuthenticateInfo info)
		{
            // A null info shows the localized N/A text in all three fields instead of leaving the
            // old values in place.
            if (info == null)
            {
                lbAccountSystem.Text = Localization.Messages.E_EAP_AGENT_NA;
                lbUser.Text = Localization.Messages.E_EAP_AGENT_NA;
                lblAuthType.Text = Localization.Messages.E_EAP_AGENT_NA;
            }
            else
            {
                lbAccountSystem.Text = info.AccountSystemName;
                lblAuthType.Text = info.CredentialTypeStr;
                lbUser.Text = info.UserName;
            }
		}
		#endregion

		#region SendNotifications
		/// <summary>
		/// Отправка уведомлений на ЦС
		/// </summary>
		private void SendLocalNotifications()
		{
			Notification[] nArr;
			try
			{
				// The list lock is held across the connection check, the send and the clear, so a
				// notification added by AddClientStartNotification cannot slip in between the copy
				// and the clear and be lost unsent.
				lock (m_NotificationsToSend)
				{
					// отправляем уведомления только если есть соединение с мастером
					if (Proxy.Client.Connected)
					{
                        nArr = m_NotificationsToSend.ToArray();
						Proxy.Client.AddNotifications(nArr);
                        Logger.DebugFormat("Sent {0} notifications", nArr.Length);
						m_NotificationsToSend.Clear();
					}
					else
					{
                        Logger.Debug("Can't send client notifications because client is not connected state");
					}
				}
			}
			catch (Exception ex)
			{
                Logger.Error(ex);
			}
		}
		#endregion
		#region Extensibility
		private void LoadExtensions()
		{
			try
			{
				IClientSTSCommandExecuterExtension extension = Proxy.ExtensionManager.GetExtension<IClientSTSCommandExecuterExtension>();

				// Without the command extension the client cannot work, so the user is told and
				// the application exits.
				if (extension == null)
				{
					Logger.Debug("No command extensions found.");
					MessageBox.Show(this, Localization.Messages.MainForm_LoadExtensions_ExtensionsLoadingFailed, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					Application.Exit();
				}
				else
				{

					Logger.Debug("Successfully got instance of IClientUIExtension from IExtensionManager.");

					extension.OnStateChanged += EventDispatcherOnExtensionInfoHandler;
					extension.OnSyncReportArrived += OnSyncReportArrivedHandler;
					// The extension pulls the user id through this delegate on demand rather than
					// receiving a copy, so it always sees the current session.
					extension.GetAuthUserExteranlId = new Func<string>(GetAuthUserExternalId);
				}
			}
			catch (Exception ex)
			{
                Logger.Error(ex);

				// An exception while wiring the extension shows an error box but does not exit,
				// unlike the case where no extension is found.
				ErrorMessageBox.Show(this, ex, Localization.Messages.E_EAP_AGENT_ONEXTENSIONS_LOAD_ERROR, Localization.Messages.E_EAP_AGENT_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private string GetAuthUserExternalId()
		{
			// A blank or whitespace-only id is reported as null, so callers only need a null
			// check.
			if (CurrentContext.SessionManager.AuthenticateInfo != null
				&& !string.IsNullOrWhiteSpace(CurrentContext.SessionManager.AuthenticateInfo.UserExternalId))
			{
				return CurrentContext.SessionManager.AuthenticateInfo.UserExternalId;
			}
			return null;
		}

		#endregion

		#endregion
	}
}
