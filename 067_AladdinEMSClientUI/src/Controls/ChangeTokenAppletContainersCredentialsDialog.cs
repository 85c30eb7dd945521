using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using Aladdin.EMS.Client.UI.Controls.ChangeTokenCredentials;
using Aladdin.EMS.Client.UI.Localization;
using Aladdin.EMS.Common;

namespace Aladdin.EMS.Client.UI.Controls
{
	/// <summary>
	/// Диалог смены ПИН-кодов контейнеров токена
	/// </summary>
	public class ChangeTokenAppletContainersCredentialsDialog : ChangeTokenCredentialsDialog
	{
		/// <summary>
		/// Описание токена
		/// </summary>
		private readonly ChangeTokenCredentialsInfo _tokenInfo;
		/// <summary>
		/// Описание аплета
		/// </summary>
		private readonly ChangeTokenAppletCredentialsInfo _applet;
		/// <summary>
		/// Интерфейс крипто-сервиса
		/// </summary>
		private readonly ICryptoService _cryptoService;
		/// <summary>
		/// Метод делактивации флагов сервера
		/// </summary>
		private readonly Action<int> _deactivateFlag;
		/// <summary>
		/// Метод для добавления уведомления
		/// </summary>
		private readonly Action<ApplicationNotificationType,string, string, string,string, string> _addNotification;
		/// <summary>
		/// Указывает на то что была произведенна смена по крайней мере одного ПИН-кода контейнера
		/// </summary>
		private bool _atLeastOneChanged;
		/// <summary>
		/// Описание заголовка
		/// </summary>
		protected override string GroupName
		{
			// Read by the base dialog on Load. It needs _applet, which only the full constructor
			// sets.
			get { return string.Format(Resources.ChangeTokenCredentialsDialog_GroupNameContainer, _applet.TalApplet.DisplayName); }
		}
		/// <summary>
		/// Возвращает признак того что была произведенна смена по крайней мере одного ПИН-кода контейнера
		/// </summary>
		public bool AtLeastOneChanged
		{
			get { return _atLeastOneChanged; }
		}

		/// <summary>
		/// Конструктор для дизайнера
		/// </summary>
		public ChangeTokenAppletContainersCredentialsDialog()
		{
			// Leaves every field null, so this constructor is only for the designer.
			InitializeComponent();
		}
		/// <summary>
		/// Конструктор
		/// </summary>
		public ChangeTokenAppletContainersCredentialsDialog(ChangeTokenCredentialsInfo tokenInfo, IPhysicalToken token, ChangeTokenAppletCredentialsInfo applet,
			ITokenContainer[] containers, ICryptoService cryptoService, Action<int> deactivateFlag, Action<ApplicationNotificationType,
			string, string, string,string, string> addNotification)
		{
			// The checks run before any control is built, so a null argument fails without
			// creating child controls.
			SYRERIX.Common.Helpers.CheckNull(tokenInfo, "tokenInfo");
			SYRERIX.Common.Helpers.CheckNull(applet, "applet");
			SYRERIX.Common.Helpers.CheckNull(cryptoService, "tokenService");
			SYRERIX.Common.Helpers.CheckNull(deactivateFlag, "deactivateFlag");
			SYRERIX.Common.Helpers.CheckNull(addNotification, "addNotification");

			InitializeComponent();
			_tokenInfo = tokenInfo;
			_applet = applet;
			_cryptoService = cryptoService;
			_deactivateFlag = deactivateFlag;
			_addNotification = addNotification;
			// The header labels were already created by the base constructor, which runs before
			// this body.
			InitializeTokenInfo(tokenInfo);
			// One control per container. The 5-pixel bottom margin separates the stacked controls.
			var containerControls = containers.Select(c => new ContainerChangeCredentialsControl(token, _applet, c, _cryptoService)
			{
				Dock = DockStyle.Fill,
				Margin = new Padding(0, 0, 0, 5),
			}).ToArray();
			foreach (var c in containerControls)
			{
				c.CrededntialsStateChanged += ControlOnCrededntialsStateChanged;
				c.ChangeErrorOccurred += ControlOnChangeErrorOccurred;
				c.DeleteContainerErrorOccurred += ControlOnDeleteContainerErrorOccurred;
			}
			// CredentialControls later casts every child back to
			// ContainerChangeCredentialsControl, so this dialog may hold only such controls. The
			// panel keeps the order of the containers array.
			AddControls(containerControls.Cast<Control>().ToArray());
		}
		/// <summary>
		/// Изменение состояние ПИН-кода контейнера
		/// </summary>
		/// <param name="sender">Источник события</param>
		/// <param name="e">Параметры события</param>
		private void ControlOnCrededntialsStateChanged(object sender, EventArgs e)
		{
			// Events from any other sender type are ignored.
			var control = sender as ContainerChangeCredentialsControl;
			if (control == null) return;
			if (control.CrededntialsState == EContainerCredentialsState.Changed)
			{
				// Every change adds its own notification. The server flag is cleared only on the
				// first change: three changed containers give three notifications and one
				// _deactivateFlag call.
				_addNotification(ApplicationNotificationType.ContainerPINStateChanged, 
							null, control.CryptoContainer.Name, control.AppletDisplayName, _tokenInfo.TokenId, _tokenInfo.ModelName);
				if (!AtLeastOneChanged)
				{
					_deactivateFlag(_applet.ServerApplet.Id);
					_atLeastOneChanged = true;
				}
			}
			else if (control.CrededntialsState == EContainerCredentialsState.Deleted)
			{
				_addNotification(ApplicationNotificationType.ContainerDeleted, null,
							   control.CryptoContainer.Name, control.AppletDisplayName, _tokenInfo.TokenId, _tokenInfo.ModelName);

				// A deletion clears the flag only when every container in the dialog is deleted.
				// With two containers, the first deletion leaves the flag and the second clears
				// it. This branch does not set _atLeastOneChanged.
				if (CredentialControls.Cast<ContainerChangeCredentialsControl>().All(c => c.CrededntialsState == EContainerCredentialsState.Deleted))
				{
					_deactivateFlag(_applet.ServerApplet.Id);
				}
			}
		}
		/// <summary>
		/// Произошла ошибка смены ПИН-кода
		/// </summary>
		/// <param name="sender">Источник события</param>
		/// <param name="e">Параметры события</param>
		private void ControlOnChangeErrorOccurred(object sender, ExceptionEventArgs e)
		{
			var control = sender as ContainerChangeCredentialsControl;
			if (control == null) return;
			// Arguments follow the same order as the other per-container notifications: message,
			// container name, applet name, token id, model.
			_addNotification(ApplicationNotificationType.ContainerPINChangingError, 
						SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(e.Exception), control.CryptoContainer.Name, control.AppletDisplayName, _tokenInfo.TokenId, _tokenInfo.ModelName);
		}
		/// <summary>
		/// Произошла ошибка при удалении контейнера
		/// </summary>
		/// <param name="sender">Источник события</param>
		/// <param name="e">Параметры события</param>
		private void ControlOnDeleteContainerErrorOccurred(object sender, ExceptionEventArgs e)
		{
			var control = sender as ContainerChangeCredentialsControl;
			if (control == null) return;
			_addNotification(ApplicationNotificationType.ContainerDeletingError,
				SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(e.Exception), control.CryptoContainer.Name, control.AppletDisplayName, _tokenInfo.TokenId, _tokenInfo.ModelName);
		}
		/// <summary>
		/// Выполняет действия соответствующие закрытию формы
		/// </summary>
		/// <param name="args">Параметры закрытия формы</param>
		protected override void FormClose(FormClosingEventArgs args)
		{
			// В случаях 
			// произошло завершение работы приложения
			// закрылась форма-владелец
			// пользователь вышел из системы или завершилась ОС
			// просто выходим, так как пользователь не имеет возможности взаимодействовать с формой
			if (args.CloseReason == CloseReason.ApplicationExitCall ||
				args.CloseReason == CloseReason.FormOwnerClosing ||
				args.CloseReason == CloseReason.WindowsShutDown)
				return;


			// Reached for a user close, including the Close button, Escape and the window's close
			// box. Containers that are changed, deleted or skipped count as settled.
			var all = CredentialControls.Cast<ContainerChangeCredentialsControl>().ToArray();
			// Only the first unsettled container is named in the warning, even when several
			// remain.
			var firstActionNotCompleted = all.FirstOrDefault(c => !c.Skipped && c.CrededntialsState == EContainerCredentialsState.NotChanged);
			if (firstActionNotCompleted != null)
			{
				MessageBox.Show(this, string.Format(Resources.ChangeCredentials_AlarmContainer, firstActionNotCompleted.CryptoContainer.Name),
					Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Keeps the dialog open and returns before the summary below, so
				// ContainerActionStarted is sent only once every container is settled.
				args.Cancel = true;
				return;
			}

			var skipped = all.Where(c => c.Skipped).Select(c => c.CryptoContainer.Name).ToArray();
			var changed = all.Where(c => c.CrededntialsState == EContainerCredentialsState.Changed).Select(c => c.CryptoContainer.Name).ToArray();

			// "-" stands for an empty list. For example, changing A and B with nothing skipped
			// gives "A, B" and "-".
			var skippedStr = skipped.Any() ? string.Join(", ", skipped) : "-";
			var changedStr = changed.Any() ? string.Join(", ", changed) : "-";

			// Unlike the per-container notifications, this one puts token id and model before the
			// changed and skipped lists.
			_addNotification(ApplicationNotificationType.ContainerActionStarted,
				null, _tokenInfo.TokenId, _tokenInfo.ModelName, changedStr, skippedStr);
		}
		/// <summary>
		/// Освобождает все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">
		/// истинно, если управляемый ресурс должен быть удален; иначе ложно.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// This class's own components field is never assigned, so this branch never runs. The
			// error provider is released through the base class's container in base.Dispose.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Applies resources to the form only. The errorProvider it brackets was created by the
		/// base constructor, which runs first.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeTokenAppletContainersCredentialsDialog));
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// ChangeTokenAppletContainersCredentialsDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ChangeTokenAppletContainersCredentialsDialog";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
	}
}
