/*
 * Presents one token applet in a credentials-change list and lets the user change its PIN, mark it
 * as skipped, or see that it is locked. The constructor derives the starting state from the
 * applet's lock flags, and each handler ends in UpdateControls, which maps the current state and
 * skip flag to the status text and to which link and checkbox are enabled. A PIN change runs
 * through ChangePinDialog, whose callback ChangePinImpl opens a token session, changes the PIN and
 * reports the server applet id through the deactivation callback. Only a dialog result of OK moves
 * the state to Changed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI;
using MelmeLin.CryptoCore.UI;
using Aladdin.EMS.Client.UI.Localization;
using Resources = Aladdin.EMS.Client.UI.Localization.Resources;
using SYRERIX.Common;
using SYRERIX.Common.Net35Extensions.UI;
using SYRERIX.Common.Tracing;

namespace Aladdin.EMS.Client.UI.Controls.ChangeTokenCredentials
{
	public class AppletChangeCredentialsControl : ChangeCredentialsControl
	{
		private readonly ITokenService _tokenService;
		private readonly string _tokenId;
		private readonly Func<string/*appletId*/, bool> _unlockApplet;
		/// <summary>
		/// Called with the server applet id only after ChangeUserPin succeeds inside ChangePinImpl.
		/// </summary>
		private readonly Action<Int32/*applet server id*/> _deactivateFlag;
		/// <summary>
		/// Starts as Locked or NotChanged and moves only from NotChanged to Changed, through the
		/// action link; nothing in this control ever moves it out of Locked.
		/// </summary>
		private EAppletCredentialsState _crededntialsState;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Create instance for design mode.
		/// </summary>
		public AppletChangeCredentialsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Every argument is checked before any field is set. InitializeComponent runs before the
		/// checkbox handler and label texts are set, so resource values applied there do not
		/// replace the captions assigned below.
		/// </summary>
		public AppletChangeCredentialsControl(ITokenService tokenService, string tokenId, ChangeTokenAppletCredentialsInfo appletInfo,
			Func<string, bool> unlockApplet, Action<int>	deactivateFlag)
		{
			Helpers.CheckNullOrEmpty(tokenId, "tokenId");
			Helpers.CheckNull(tokenService, "tokenService");
			Helpers.CheckNull(appletInfo, "appletInfo");
			Helpers.CheckNull(appletInfo.ServerApplet, "appletInfo.ServerApplet");
			Helpers.CheckNull(appletInfo.TalApplet, "appletInfo.TalApplet");
			Helpers.CheckNull(unlockApplet, "unlockApplet");
			Helpers.CheckNull(deactivateFlag, "deactivateFlag");

			_tokenService = tokenService;
			_tokenId = tokenId;
			_appletInfo = appletInfo;
			_unlockApplet = unlockApplet;
			_deactivateFlag = deactivateFlag;
			InitializeComponent();

			chbForgotPin.CheckedChanged += ChbForgotPinOnCheckedChanged;
			lSubjectName.Text = Resources.ChangeCredentials_Applet;
			lSubjectValue.Text = _appletInfo.TalApplet.DisplayName;

			// Example: an applet whose factor type is Pin and whose UserIsLocked is true starts as
			// Locked; null lock flags count as not locked.
			_crededntialsState = IsAppletLocked(_appletInfo.TalApplet) ? EAppletCredentialsState.Locked : EAppletCredentialsState.NotChanged;
			UpdateControls();
		}

		#region Implementation

		public EAppletCredentialsState CrededntialsState
		{
			get { return _crededntialsState; }
		}

		/// <summary>
		/// Declining the confirmation unchecks the box, which raises this handler again with
		/// Checked false; that nested call finds _skipped already false and returns, so nothing
		/// changes. Toggling throws once the state is Changed, a case UpdateControls normally
		/// prevents by disabling the checkbox.
		/// </summary>
		private void ChbForgotPinOnCheckedChanged(object sender, EventArgs eventArgs)
		{
			if (chbForgotPin.Checked && MessageBox.Show(this, Resources.ChangeCredentials_SkipQuestion, Resources.ChangeCredentials_Caption,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				chbForgotPin.Checked = false;
				return;
			}

			if (_skipped == chbForgotPin.Checked)
				return;

			if (_crededntialsState != EAppletCredentialsState.NotChanged && _crededntialsState != EAppletCredentialsState.Locked)
				throw new InvalidOperationException();

			_skipped = chbForgotPin.Checked;
			UpdateControls();
		}

		private void linkAction_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// UpdateControls disables the link while the applet is skipped, so reaching here with
			// _skipped set is treated as an error.
			if (_skipped)
				throw new InvalidOperationException("Applying action on skipped applet is denied");

			switch (_crededntialsState)
			{
				// A locked applet is not unlocked here; the user only gets a message and the state
				// stays Locked.
				case EAppletCredentialsState.Locked:
					ShowUnlockDisableMessage();
					break;
				case EAppletCredentialsState.Changed:
					throw new InvalidOperationException("Applying action on changed applet is denied");
				case EAppletCredentialsState.NotChanged:
					// Only an OK result from the dialog marks the applet Changed and notifies
					// listeners through the inherited OnCrededntialsStateChanged.
					if (ChangeAppletPin())
					{
						_crededntialsState = EAppletCredentialsState.Changed;
						OnCrededntialsStateChanged();
					}

					break;
				default:
					throw new NotImplementedException();
			}

			UpdateControls();
		}

		private void ShowUnlockDisableMessage()
		{
			MessageBox.Show(this, Resources.ChangeCredentials_CallFromContextMenuToUnlock, Resources.ChangeCredentials_Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Locked is the only case that makes the link visible and gives it the unlock caption.
		/// Changed disables both the link and the checkbox, so that state cannot be left through
		/// the UI.
		/// </summary>
		private void UpdateControls()
		{
			lStatus.Text = LocalizedEnumConverter.ConvertToString(_crededntialsState);
			switch (_crededntialsState)
			{
				case EAppletCredentialsState.Locked:
					linkAction.Visible = true;
					linkAction.Text = Resources.ChangeCredentials_UnlockCaption;
					chbForgotPin.Enabled = true;
					linkAction.Enabled = !_skipped;
					break;
				case EAppletCredentialsState.NotChanged:
					linkAction.Text = Resources.ChangeCredentials_ChangeCaption;
					chbForgotPin.Enabled = true;
					linkAction.Enabled = !_skipped;
					break;
				case EAppletCredentialsState.Changed:
					linkAction.Text = Resources.ChangeCredentials_ChangeCaption;
					chbForgotPin.Enabled = false;
					linkAction.Enabled = false;
					break;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Null flags count as unlocked. PinOrBio is locked when either factor is locked, PinAndBio
		/// only when both are, and any factor type not listed returns false.
		/// </summary>
		private bool IsAppletLocked(ITokenApplet applet)
		{
			var userBioLocked = applet.UserBioIsLocked.HasValue && applet.UserBioIsLocked.Value;
			var userLocked = applet.UserIsLocked.HasValue && applet.UserIsLocked.Value;

			bool isLocked = false;
			switch (_appletInfo.TalApplet.AuthFactorType)
			{
				case AuthFactorType.Pin:
					isLocked = userLocked;
					break;
				case AuthFactorType.Bio:
					isLocked = userBioLocked;
					break;
				case AuthFactorType.PinOrBio:
					isLocked = userLocked || userBioLocked;
					break;
				case AuthFactorType.PinAndBio:
					isLocked = userLocked && userBioLocked;
					break;
			}
			return isLocked;
		}

		private bool ChangeAppletPin()
		{
			// The dialog hands over a sequence of current PINs; only the first is used, or null
			// when it is empty.
			using (var dialog = new ChangePinDialog(_appletInfo.TalApplet.DisplayName, _appletInfo.TalApplet,
				(dlg, currentPins, newPin) => ChangePinImpl(dlg, currentPins.FirstOrDefault(), newPin)))
			{
				// True only for DialogResult.OK; cancelling or closing leaves the state unchanged.
				return dialog.ShowDialog(this) == DialogResult.OK;
			}
		}

		private void ChangePinImpl(ChangePinDialog dialog, [TraceSecret]string currentPin, [TraceSecret]string newPin)
		{
			// Cleared on every attempt so that a suppression set by an earlier failed attempt in
			// the same dialog does not carry over.
			dialog.PreventShowErrorDialog = false;
			using (var session = _tokenService.OpenSession(_tokenId, _appletInfo.TalApplet.AppletId))
			{
				var lockState = new TokenLockState(session, AuthFactorType.Pin);
				// An applet that is already locked is refused before any PIN is tried.
				if (lockState.IsLocked)
					throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_USER_PIN_IS_LOCKED);

				// Counter snapshot taken before the attempt; a null value is read as 0.
				var savedUserTrys = lockState.UserTrysCurrent.GetValueOrDefault();

				try
				{
					var userSession = _tokenService.OpenUserSession(session, currentPin);
					_tokenService.ChangeUserPin(userSession, newPin);
					_deactivateFlag(_appletInfo.ServerApplet.Id);
				}
				catch (Exception ex)
				{
					// The lock state is re-read after the failure to tell a lockout apart from an
					// ordinary failed attempt.
					lockState.Refresh();

					if (lockState.IsLocked)
						throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_USER_PIN_IS_LOCKED, ex);

					// Example: a counter of 1 before and 2 after the failure makes this true, so
					// the count is shown here and the dialog is told not to show its own error
					// box. A null counter after the refresh makes the comparison false.
					if (lockState.UserTrysCurrent > savedUserTrys)
					{
						lockState.ShowCurrentTrys(TokenAuthType.User);
						dialog.PreventShowErrorDialog = true;
					}

					// The original exception still propagates, so the dialog sees the attempt as
					// failed.
					throw;
				}
			}
		}
		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wires the action link's click handler here, so both constructors get it; the checkbox
		/// handler is attached only by the main constructor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(AppletChangeCredentialsControl));
			SuspendLayout();
			resources.ApplyResources(linkAction, "linkAction");
			linkAction.LinkClicked += linkAction_LinkClicked;
			resources.ApplyResources(lStatus, "lStatus");
			resources.ApplyResources(lSubjectValue, "lSubjectValue");
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Name = "AppletChangeCredentialsControl";
			ResumeLayout(false);
		}

		#endregion
	}
}
