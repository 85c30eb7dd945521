/*
 * Presents one crypto container from a token and lets the user change its PIN, delete it, or mark
 * it skipped. The state starts at NotChanged and becomes Changed when ChangePinImpl succeeds
 * inside ChangePinDialog, or Deleted when DeleteContainerImpl succeeds under a HeavyTaskExecutor;
 * both transitions notify listeners through the inherited OnCrededntialsStateChanged.
 * UpdateControls runs after the handlers and disables the actions once the state leaves NotChanged
 * or while the container is skipped. Failures are passed to DeleteContainerErrorOccurred or to the
 * inherited credentials-change error hook and then rethrown.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI;
using MelmeLin.Common.UI.HeavyTaskExecutors;
using Aladdin.EMS.Client.UI.Localization;
using Resources = Aladdin.EMS.Client.UI.Localization.Resources;
using SYRERIX.Common;
using SYRERIX.Common.Net35Extensions.UI;
using SYRERIX.Common.Tracing;
using Helpers = SYRERIX.Common.Helpers;

namespace Aladdin.EMS.Client.UI.Controls.ChangeTokenCredentials
{
	public class ContainerChangeCredentialsControl : ChangeCredentialsControl
	{
		private readonly IPhysicalToken _token;
		private readonly ITokenContainer _container;
		private readonly ICryptoService _cryptoService;
		private EContainerCredentialsState _crededntialsState;
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Raised with the exception from a failed deletion before that exception is rethrown.
		/// </summary>
		public event EventHandler<ExceptionEventArgs> DeleteContainerErrorOccurred;
		/// <summary>
		/// Create instance for design mode.
		/// </summary>
		public ContainerChangeCredentialsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fields are assigned before the captions because the subject label reads CryptoContainer,
		/// which returns _container. The action link caption is set once here because the only
		/// action it offers is a PIN change.
		/// </summary>
		public ContainerChangeCredentialsControl(IPhysicalToken token, ChangeTokenAppletCredentialsInfo applet, ITokenContainer container, ICryptoService cryptoService)
		{
			Helpers.CheckNull(token, "token");
			Helpers.CheckNull(applet, "applet");
			Helpers.CheckNull(container, "container");
			Helpers.CheckNull(cryptoService, "cryptoService");

			_token = token;
			_appletInfo = applet;
			_container = container;
			_cryptoService = cryptoService;
			InitializeComponent();

			chbForgotPin.CheckedChanged += ChbForgotPinOnCheckedChanged;
			linkAction.Text = Resources.ChangeCredentials_ChangeCaption;
			lSubjectName.Text = Resources.ChangeCredentials_Container;
			lSubjectValue.Text = CryptoContainer.Name;

			_crededntialsState = EContainerCredentialsState.NotChanged;
			UpdateControls();
		}

		/// <summary>
		/// Declining the prompt unchecks the box, which re-enters this handler with Checked false,
		/// where the equality test returns early. Toggling is allowed only while the state is
		/// NotChanged.
		/// </summary>
		private void ChbForgotPinOnCheckedChanged(object sender, EventArgs e)
		{
			if (chbForgotPin.Checked && MessageBox.Show(this, Resources.ChangeCredentials_SkipQuestion, Resources.ChangeCredentials_Caption,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				chbForgotPin.Checked = false;
				return;
			}

			if (_skipped == chbForgotPin.Checked)
				return;

			if (_crededntialsState != EContainerCredentialsState.NotChanged)
				throw new InvalidOperationException();

			_skipped = chbForgotPin.Checked;
			UpdateControls();
		}

		/// <summary>
		/// Changed and Deleted both disable every control, so neither state can be left through the
		/// UI; skipping disables the two links but keeps the checkbox enabled so the skip can be
		/// undone.
		/// </summary>
		private void UpdateControls()
		{
			lStatus.Text = LocalizedEnumConverter.ConvertToString(_crededntialsState);
			switch (_crededntialsState)
			{
				case EContainerCredentialsState.NotChanged:
					chbForgotPin.Enabled = true;
					linkAction.Enabled = !_skipped;
					linkAnotherAction.Enabled = !_skipped;
					break;
				case EContainerCredentialsState.Changed:
					chbForgotPin.Enabled = false;
					linkAction.Enabled = false;
					linkAnotherAction.Enabled = false;
					break;
				case EContainerCredentialsState.Deleted:
					chbForgotPin.Enabled = false;
					linkAction.Enabled = false;
					linkAnotherAction.Enabled = false;
					break;
				default:
					throw new NotImplementedException();
			}
		}
		#region Implementation

		public EContainerCredentialsState CrededntialsState
		{
			get { return _crededntialsState; }
		}

		public ITokenContainer CryptoContainer
		{
			get { return _container; }
		}

		private void linkAction_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (_skipped)
				throw new InvalidOperationException("Applying action on skipped container is denied");

			if (_crededntialsState != EContainerCredentialsState.NotChanged)
				throw new InvalidOperationException("Action is denied");

			// The dialog result is not checked; the state changes only inside ChangePinImpl when
			// the change succeeds, and UpdateControls then reflects whichever state results.
			ChangeContainerPin();
			UpdateControls();
		}

		private void linkAnotherAction_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Deletion needs an explicit Yes. This handler does not test _skipped; UpdateControls
			// disables this link while skipped.
			if (MessageBox.Show(this, string.Format(Resources.ChangeCredentials_DeleteContainerQuestion, _container.Name), Resources.ChangeCredentials_DeleteContainerCaption,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;

			var taskExecutor = new HeavyTaskExecutor(500, 60000, Resources.ChangeCredentials_ContainerDeletion, null, false);
			try
			{
				// The error callback rethrows the exception it receives, and any exception that
				// leaves RunSync is shown in the error box below, in which case UpdateControls is
				// not reached.
				taskExecutor.RunSync(this, DeleteContainerImpl,
					() => { }, () => { }, ex => { throw ex; });
				UpdateControls();
			}
			catch (Exception ex)
			{
				ErrorMessageBox2.Show(this, ex, Resources.ChangeCredentials_ContainerDeletionError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void ChangeContainerPin()
		{
			using (var dialog = new ChangePinDialog(CryptoContainer.Name, _appletInfo.TalApplet,
				(dlg, currentPins, newPin) => ChangePinImpl(dlg, currentPins.FirstOrDefault(), newPin)))
			{
				dialog.ShowDialog(this);
			}
		}

		private void DeleteContainerImpl()
		{
			try
			{
				// The state becomes Deleted only after DeleteContainer returns, so a failure
				// leaves it NotChanged.
				_cryptoService.DeleteContainer(_token, CryptoContainer);
				_crededntialsState = EContainerCredentialsState.Deleted;
				OnCrededntialsStateChanged();
			}
			catch (Exception ex)
			{
				// Subscribers get the exception first; the rethrow then carries it on to the code
				// that called this method.
				DeleteContainerErrorOccurred.RaiseEventSyncAndSafe(this, new ExceptionEventArgs{Exception = ex});
				throw;
			}
		}

		private void ChangePinImpl(ChangePinDialog dialog, [TraceSecret] string currentPin, [TraceSecret] string newPin)
		{
			try
			{
				// The state becomes Changed only when the container PIN change returns without
				// throwing.
				_cryptoService.ChangeContainerPin(_token, CryptoContainer, currentPin, newPin);
				_crededntialsState = EContainerCredentialsState.Changed;
				OnCrededntialsStateChanged();
			}
			catch (Exception ex)
			{
				// The inherited error hook is told first, and the rethrow then makes the failure
				// reach ChangePinDialog.
				OnCredentialsChangeErrorOccurred(ex);
				throw;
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
		/// Wires both links' click handlers here, so both constructors get them; the checkbox
		/// handler is attached only by the main constructor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ContainerChangeCredentialsControl));
			SuspendLayout();
			resources.ApplyResources(linkAction, "linkAction");
			linkAction.LinkClicked += linkAction_LinkClicked;
			resources.ApplyResources(lStatus, "lStatus");
			resources.ApplyResources(lSubjectValue, "lSubjectValue");
			resources.ApplyResources(linkAnotherAction, "linkAnotherAction");
			linkAnotherAction.LinkClicked += linkAnotherAction_LinkClicked;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Name = "ContainerChangeCredentialsControl";
			ResumeLayout(false);
		}

		#endregion
	}
}
