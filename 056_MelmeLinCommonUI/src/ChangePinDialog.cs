/*
 * A modal form collects one or more current PINs plus a new PIN and its confirmation, checks them
 * as the user types, and on OK hands them to a caller-supplied action. The constructor builds the
 * dialog texts, the rows of current-PIN boxes and the policy tooltip, in that order. Every check
 * goes through ValidateAndShowError, which writes the one shared error label and enables or
 * disables OK, so whichever check ran last decides both. On OK the checks run in order: current
 * PINs, then the new PIN, then the confirmation, and any failure keeps the form open. If all pass,
 * the apply action runs through HeavyTaskExecutor, and its failures are reported unless
 * PreventShowErrorDialog is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Common.UI.HeavyTaskExecutors;

using SYRERIX.Common;
using SYRERIX.Common.Net35Extensions.UI;
using SYRERIX.Common.Passwords;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;

using MelmeLin.CryptoCore.Model;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Common.UI
{
	public partial class ChangePinDialog : Form
	{
		private readonly ITokenApplet _applet;
		/// <summary>
		/// When null, OK only validates and then closes the form through the button's designer-set
		/// DialogResult.OK.
		/// </summary>
		private readonly Action<ChangePinDialog, string[], string> _apply = null;

		/// <summary>
		/// Set only when a policy is given; while null, the new PIN is checked only for being
		/// non-empty.
		/// </summary>
		private PasswordQuality _passwordQuality;

		private readonly string _targetLabel = String.Empty;

		protected PinDlgMessages DlgMessages { get; set; }

		protected CurrentPinControl[] CurrentPinControls { get; private set; }

		public ChangePinDialog()
		{
			InitializeComponent();

			// Only the designer may use this constructor; at runtime one of the parameterized
			// constructors must be used.
			if (!DesignMode)
			{
				throw new InvalidOperationException("Do not use default (empty) constructor!");
			}
		}

		/// <param name="target"></param>
		/// <param name="applet"></param>
		/// <param name="apply"></param>
		public ChangePinDialog(String target, ITokenApplet applet, Action<ChangePinDialog, string[], string> apply = null )
			: this(null, (CurrentPinDescriptor[])null, target, applet, applet == null ? null : applet.GetUserPinPolicy(), apply) { }

		/// <param name="target"></param>
		/// <param name="applet"></param>
		/// <param name="apply"></param>
		public ChangePinDialog(PinDlgMessages dlgMessages, CurrentPinDescriptor[] descriptors, String target, ITokenApplet applet, AuthenticatorPolicy policy, Action<ChangePinDialog, string[], string> apply = null)
		{
			// The three-argument constructor passes a null policy for a null applet, so this check
			// is what rejects it; it must also run before applet.DisplayName is read below.
			Helpers.CheckNull(applet, "applet");

			_applet = applet;
			_apply = apply;

			// Kept in a field and shown in the Load handler rather than set here.
			_targetLabel = String.IsNullOrEmpty(target) ? applet.DisplayName : target;

			InitializeComponent();

			if (dlgMessages != null)
			{
				DlgMessages = dlgMessages;

				Text = DlgMessages.Caption;
				lNewPinCaption.Text = DlgMessages.PinText;
				lNewPinConfirmCaption.Text = DlgMessages.PinConfirmText;
			}
			else
			{
				// Defaults are read from the designer-localized control texts, so later code can
				// always read DlgMessages without a null check.
				DlgMessages = new PinDlgMessages
				{
					Caption = this.Text,
					PinText = this.lNewPinCaption.Text,
					PinConfirmText = this.lNewPinConfirmCaption.Text,
					PinRequirementsFormat = Localization.Messages.PinDialog_SetQualityRules_Requirements,
					PinRequirementsDefault = Localization.Messages.PinDialog_SetQualityRules_DefinedByToken,
					PinReconfirm = Localization.Messages.WIZ_PIN_RECONFIRM,
					IncorrectPin = Localization.Messages.PinDialog_IncorrectUserPIN
				};
			}

			// Needs InitializeComponent to have run, because it reuses textBoxCurrentPIN and the
			// caption label.
			CurrentPinControls = CreateCurrentPinControls(descriptors);

			SetQualityRules(policy);
		}

		private CurrentPinControl[] CreateCurrentPinControls(CurrentPinDescriptor[] descriptors)
		{
			List<CurrentPinControl> pinControls = new List<CurrentPinControl>();

			int labelNumber = 0;

			// Without descriptors there is exactly one current-PIN row, built from the designer
			// controls and the caption's text.
			if (descriptors == null)
			{
				var pinControl = new CurrentPinControl
				{
					Descriptior = new CurrentPinDescriptor
					{
						Text = lCurrentPinCaption.Text,
						EmptyValueMessage = Localization.Messages.WIZ_PIN_IS_EMPTY
					},
					TextBox = textBoxCurrentPIN
				};

				pinControls.Add(pinControl);
			}
			else
			{
				// Row spacing, taken as the vertical gap between the new-PIN caption and the
				// confirmation caption.
				int offset = lNewPinConfirmCaption.Top - lNewPinCaption.Top;

				if (descriptors.Length > 1)
				{
					// For 3 descriptors and an offset of 30, dy is 60: the form grows by 60 and
					// the new-PIN rows and error label move down to leave room for two added rows.
					int dy = offset *(descriptors.Length -1);

					Height += dy;

					lNewPinCaption.Top += dy;
					textBoxNewPin.Top += dy;
					languageIndicator3.Top += dy;

					lNewPinConfirmCaption.Top += dy;
					textBoxNewPinConfirm.Top += dy;
					languageIndicator2.Top += dy;

					lPINError.Top += dy;
				}

				foreach (var pinDescriptor in descriptors)
				{
					var pinControl = new CurrentPinControl { Descriptior = pinDescriptor };

					// The first descriptor reuses the designer row; later ones copy its layout
					// from resources under the designer control names and then move down.
					if (labelNumber == 0)
					{
						pinControl.TextBox = textBoxCurrentPIN;

						lCurrentPinCaption.Text = pinDescriptor.Text;
					}
					else
					{
						var resources = new ComponentResourceManager(typeof(ChangePinDialog));
						var label = new Label();
						
						resources.ApplyResources(label, lCurrentPinCaption.Name);
						label.Text = pinDescriptor.Text;
						Controls.Add(label);

						// Row index 2 with an offset of 30 sits 60 below the first row.
						label.Top += labelNumber * offset;

						var textBox = new TextBox();
						resources.ApplyResources(textBox, textBoxCurrentPIN.Name);
						textBox.UseSystemPasswordChar = true;
						// Every current-PIN box shares this handler, so typing in any one
						// re-checks them all.
						textBox.TextChanged += textBoxPIN_TextChanged;
						Controls.Add(textBox);
						textBox.Top += labelNumber * offset;


						var languageIndicator = new LanguageIndicator();
						resources.ApplyResources(languageIndicator, languageIndicator1.Name);
						languageIndicator.AttachedTo = textBox;
						languageIndicator.BackColor = Color.RoyalBlue;
						languageIndicator.ForeColor = Color.White;
						languageIndicator.TabStop = false;
						Controls.Add(languageIndicator);
						languageIndicator.Top += labelNumber * offset;

						pinControl.TextBox = textBox;
					}

					pinControls.Add(pinControl);

					labelNumber++;
				}
			}

			return pinControls.ToArray();
		}

		private void SetQualityRules(AuthenticatorPolicy pinPolicy)
		{
			String pinRequirementsDefault = DlgMessages.PinRequirementsDefault;

			if (pinPolicy != null)
			{
				_passwordQuality = pinPolicy.GetPINQuality();

				List<string> qualityRules = null;
				
				if (_passwordQuality != null)
				{
					qualityRules = _passwordQuality.GetQualityRules();
				}

				// Several rules are joined with spaces; with no rules, or none returned, the
				// default text is used, and the result goes into PinRequirementsFormat.
				pinRequirementsDefault = (qualityRules != null && qualityRules.Count > 0)
					? string.Join(" ", qualityRules)
					: DlgMessages.PinRequirementsDefault;
			}

			string pinRequirements = string.Format(DlgMessages.PinRequirementsFormat, pinRequirementsDefault);

			toolTipPolicy.SetToolTip(textBoxNewPin, pinRequirements);
			toolTipPolicy.SetToolTip(textBoxNewPinConfirm, pinRequirements);
		}

		/// <summary>
		///  Current pins
		/// </summary>
		public string[] CurrentPins
		{
			get
			{
				// Order follows the descriptors, with textBoxCurrentPIN first.
				return CurrentPinControls.Select(x => x.TextBox.Text).ToArray();
			}

		}

		public String NewPin
		{
			get { return textBoxNewPin.Text; }
		}

		public bool PreventShowErrorDialog { get; set; }
		
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxPIN_TextChanged([TraceSecret] object sender, EventArgs e)
		{
			CurrentPinControl control;
			
			ValidateCurrentPassword(out control);
		}

		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ChangePinDialog_Load(object sender, EventArgs e)
		{
			labelTarget.Text = _targetLabel;
		}

		private void textBoxNewPin_TextChanged([TraceSecret] object sender, EventArgs e)
		{
			// The confirmation is checked only after the new PIN passes, so a quality error is not
			// overwritten by the mismatch check.
			if (ValidateNewPassword())
			{
				ValidateNewPasswordConfirmation();
			}
		}

		private void textBoxNewPinConfirm_TextChanged([TraceSecret] object sender, EventArgs e)
		{
			ValidateNewPasswordConfirmation();
		}

		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			CurrentPinControl errorPinControl;
			
			if (!ValidateCurrentPassword(out errorPinControl))
			{
				errorPinControl.TextBox.Focus();

				// buttonOK carries DialogResult.OK, so resetting to None is what stops the form
				// from closing.
				this.DialogResult = DialogResult.None;

				return;
			}

			if (!ValidateNewPassword())
			{
				textBoxNewPin.Focus();

				this.DialogResult = DialogResult.None;

				return;
			}

			if (!ValidateNewPasswordConfirmation())
			{
				textBoxNewPinConfirm.Focus();

				this.DialogResult = DialogResult.None;

				return;
			}

			if (_apply == null) return;

			// The apply action runs synchronously through the executor, with this form as its
			// owner.
			var taskExecutor = new HeavyTaskExecutor(500, 60000, this.Text, null, false);
			try
			{
				taskExecutor.RunSync(
					this,
					() => {
                        _apply(this, CurrentPins, NewPin);
                    },
					() => {
                        // Only a successful apply sets OK and closes the form.
                        DialogResult = DialogResult.OK;
                        this.Close();
                    },
					() => { },
					ex => {
                        // The error callback rethrows the exception; the catch below reports it.
                        throw ex;
					}
					);					
			}
			catch (Exception ex)
			{
				if (!PreventShowErrorDialog)
			    {
                    ErrorMessageBox2.Show(this, ex, Localization.Messages.ChangePin_Error, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			    // Keeps the dialog open so the user can try again.
			    DialogResult = DialogResult.None;
			}
		}
		

		// Checks validation and displays an error (if presents).
		// Sets errorPinControl to the first control with an error.
		private bool ValidateCurrentPassword(out CurrentPinControl errorPinControl)
		{
			errorPinControl = null;

			string error = string.Empty;
			
			// Stops at the first empty box; if error is still empty afterwards, every box has
			// text.
			foreach(var pinControl  in CurrentPinControls)
			{
				if (string.IsNullOrEmpty(pinControl.TextBox.Text))
				{
					error = pinControl.Descriptior.EmptyValueMessage;
				}
		
				if (!string.IsNullOrEmpty(error))
				{
					errorPinControl = pinControl; 
					break;
				}

			}

			return ValidateAndShowError(() => string.IsNullOrEmpty(error), error);
		}

		/// <summary>
		/// Ckecks new password validation, and displays error (if presents)
		/// </summary>
		/// <returns></returns>
		private bool ValidateNewPassword()
		{
			// isEmpty holds true when the new PIN has text.
			var isEmpty = ValidateAndShowError(() => !string.IsNullOrEmpty(textBoxNewPin.Text), DlgMessages.IncorrectPin);

			if (!isEmpty) return false;

			// Then check the quality.
			if (_passwordQuality != null)
			{
				string error;

				// Only the error text decides the result; the return value of Validate is not
				// used.
				PasswordQualityValidator.Validate(textBoxNewPin.Text, _passwordQuality, out error);

				return ValidateAndShowError(() => string.IsNullOrEmpty(error), error);
			}

			return true;
		}

		private bool ValidateNewPasswordConfirmation()
		{
			// Two empty boxes compare equal here, but on OK the empty new PIN is rejected before
			// this check runs.
			return ValidateAndShowError(() => textBoxNewPin.Text == textBoxNewPinConfirm.Text, DlgMessages.PinReconfirm);
		}

		/// <param name="isValid"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		private bool ValidateAndShowError(Func<bool> isValid, String error)
		{
			bool isvalid = false;

			// The label and the OK button are shared by all checks, so a failure leaves OK
			// disabled until some later check passes.
			if (!isValid())
			{
				lPINError.Text = error;
				lPINError.Visible = true;

				buttonOK.Enabled = false;
			}
			else
			{
				lPINError.Text = string.Empty;
				lPINError.Visible = false;

				buttonOK.Enabled = true;

				isvalid = true;
			}

			return isvalid;
		}
	}
}
