/*
 * Drives one wizard page that edits a token applet's enrollment settings (label, usage text,
 * reset-PIN and fingerprint flags, a new user PIN, and a PUK when the user PIN is locked). On each
 * activation, UpdateUI reads the current applet's params from the wizard context and decides which
 * controls are visible, enabled and checked. The user's input is checked by ValidateEnrollParams
 * and the per-field Validate methods, which also colour the boxes. UpdateEnrollParams then copies
 * the values back into the same params object. OnValidate may also run a PUK check against the
 * token in a background task. OnNext loops back to the info page while the context still has
 * applets left.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.HeavyTaskExecutors;
using MelmeLin.Common.UI.Locale;
using MelmeLin.Common.UI.Localization;
using MelmeLin.CryptoCore.UI;
using SYRERIX.Common.Passwords;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;
using SYRERIX.WizardFramework;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public class SetAppletEnrollParamPage : CustomPage, IUnattendedCustomPage
    {
        /// <summary>
        /// Upper bounds checked with "&gt;" in ValidateEnrollParams, so a label of exactly 32
        /// characters passes and one of 33 fails; the usage limit works the same way.
        /// </summary>
        private const int LabelMaxLength = 32;
        private const int UsageMaxLength = 50;

        #region Error messages
        /// <summary>
        /// These texts are read once, when the type is initialized, unlike the Messages values that
        /// the methods read each time they run.
        /// </summary>
        private static readonly string ErrorEmptyLabel = Messages.SetAppletEnrollParamPage_ErrorEmptyLabel;
        private static readonly string ErrorGreat32Label = Messages.SetAppletEnrollParamPage_ErrorGreat32Label;
        private static readonly string ErrorEmptyUsage = Messages.SetAppletEnrollParamPage_ErrorEmptyUsage;
        private static readonly string ErrorGreat50Usage = Messages.SetAppletEnrollParamPage_ErrorGreat50Usage; 
        private static readonly string ErrorEmptyPin = Messages.SetAppletEnrollParamPage_ErrorEmptyPin;
        private static readonly string ErrorBadPin = Messages.SetAppletEnrollParamPage_ErrorBadPin;
        private static readonly string ErrorEmptyPuk = Messages.SetAppletEnrollParamPage_ErrorEmptyPuk;
        #endregion

        /// <summary>
        /// Maps the system applet name to the display name used in every message on this page.
        /// </summary>
        private IAppletNameLocalizer _appletNameLocalizer;

        /// <summary>Создаёт шаг</summary>
        public SetAppletEnrollParamPage()
        {
            // Runs first so that the texts set below replace the ones InitializeComponent loads
            // from resources.
            InitializeComponent();

            _appletNameLocalizer = new TALAppletNameLocalizer();

            labelHint.Text = Messages.Wizard_Enroll_Hint;
            labelDescription.Text = Messages.SetAppletEnrollParamPage_Description;
        }

        /// <summary>Контекст мастера для назначения значений токена</summary>
        public TokenWizardContext WizardContext
        {
            // Casts the host wizard to IWizard; a host that doesn't implement it makes this cast
            // throw InvalidCastException.
            get { return ((IWizard)Wizard).TokenWizardContext; }
        }

        /// <summary>Интерфейс диалога</summary>
        private IWizardHandler WizardHandler
        {
            get { return ((IWizard)Wizard).Handler; }
        }


        private EnrollWizardAppletParams EnrollWizardAppletParam
        {
            // Fetched anew on each access, so after MoveNextApplet every reader sees the params of
            // the next applet.
            get { return WizardContext.GetVisualEnrollParams(); }
        }

        /// <summary>Системное имя приложения</summary>
        public string AppletName
        {
            // First throws InvalidOperationException if no applet on the token has the params'
            // global id; the id match ignores case.
            get { return WizardContext.Token.Applets.First(a => string.Equals(a.GlobalId,EnrollWizardAppletParam.AppletGlobalId,StringComparison.InvariantCultureIgnoreCase)).Name; }
        }

        /// <summary>Локализованное имя приложения</summary>
        public string LocalizableAppletName
        {
            get { return _appletNameLocalizer.LocaleName(AppletName); }
        }

        /// <summary>Событие активации шагa</summary>
        public override void OnActive()
        {   
            base.OnActive();

            // Each activation rebuilds every control from the stored params, so text that was
            // typed but not saved is lost, and the PIN boxes are emptied.
            UpdateUI(EnrollWizardAppletParam);
        }

        private void UpdateUI(EnrollWizardAppletParams enrollWizardAppletParams)
        { 
            labelHint.Text = string.Format(Messages.SetAppletEnrollParamPage_Hint);
            // The description is built from the localized applet name and the stored usage text.
            labelDescription.Text = string.Format(Messages.SetAppletEnrollParamPage_EnterAppletParameters, LocalizableAppletName, enrollWizardAppletParams.Usage);
            txbTokenUsage.Text = enrollWizardAppletParams.Usage;
            // When the params mark the label as empty, the box is shown blank instead of showing
            // the stored value.
            txbTokenLabel.Text = enrollWizardAppletParams.IsEmptyLabel ? string.Empty : enrollWizardAppletParams.Label;
            chkResetUserPIN.Checked = enrollWizardAppletParams.ResetUserPIN;
            chbRequireEnrollFingers.Checked  = enrollWizardAppletParams.RequireEnrollFingers;
            textBoxPassword.Text = string.Empty;
            textBoxConfirm.Text = string.Empty;

            // These flags are computed once and used together below; the visibility rules are set
            // first and the enabled and checked state is then derived from them.
            bool userPinIsEmpty = enrollWizardAppletParams.InitType == TokenInitializationType.EmptyUserPin;
            bool adminContext = WizardHandler.IsAdminContext;
            bool notClearToken = enrollWizardAppletParams.AuthType != Common.Tokens.AuthFactorType.ClearTokenEnrollment;
            // A stored exception from opening an admin session means a PIN reset can't be done;
            // its message is shown in the notification label.
            bool resetUserPINNotAvailable = enrollWizardAppletParams.OpenAdminSessionException != null;

            bool containsBiometrics = enrollWizardAppletParams.AuthType.ContainsBio();
            bool biometricsOnly = enrollWizardAppletParams.AuthType == AuthFactorType.Bio;

            // Locked means the params ask to unlock the user PIN and the unlock method is PUK;
            // this state replaces the PIN panel with the PUK panel at the end.
            bool isLocked = enrollWizardAppletParams.UserPinUnlockMethod == UserPinUnlockMethod.PUK && enrollWizardAppletParams.UnlockUserPIN;

            // The reset checkbox is shown only to an admin, for an empty-user-PIN init, and only
            // when the auth type is not a clear-token enrollment.
            chkResetUserPIN.Visible = adminContext && userPinIsEmpty && notClearToken;
            lblResetUserPINNotification.Visible = adminContext && resetUserPINNotAvailable;

            // The fingerprint option needs biometrics in the auth type, but not biometrics alone,
            // and the same admin and empty-PIN conditions.
            chbRequireEnrollFingers.Visible = adminContext && containsBiometrics && userPinIsEmpty && !biometricsOnly;

            chkResetUserPIN.Enabled = chkResetUserPIN.Visible && !resetUserPINNotAvailable && !enrollWizardAppletParams.UnlockUserPIN;
            // The fingerprint box can only be changed in PinOrBio mode; in any other visible case
            // it stays fixed at its computed state.
            chbRequireEnrollFingers.Enabled = chbRequireEnrollFingers.Visible && !resetUserPINNotAvailable &&
                                              enrollWizardAppletParams.AuthType == AuthFactorType.PinOrBio;

            // This replaces the value set from ResetUserPIN above. For example, with an admin, no
            // session error and UnlockUserPIN true, it is checked; a locked PIN checks it even
            // when there is no admin context.
            chkResetUserPIN.Checked = (adminContext && !resetUserPINNotAvailable && enrollWizardAppletParams.UnlockUserPIN) || isLocked;
            // Outside an admin context the box is always unchecked, whatever the stored
            // RequireEnrollFingers value is.
            chbRequireEnrollFingers.Checked = (adminContext && enrollWizardAppletParams.RequireEnrollFingers);

            if (lblResetUserPINNotification.Visible)
            {
                // When the checkbox is visible the error is wrapped in the cannot-reset text;
                // otherwise only the raw exception message is shown.
                lblResetUserPINNotification.Text = chkResetUserPIN.Visible
                    ? string.Format(Messages.SetAppletEnrollParamPage_CannotResetUserPIN, enrollWizardAppletParams.OpenAdminSessionException.Message)
                    : enrollWizardAppletParams.OpenAdminSessionException.Message;

                if (chbRequireEnrollFingers.Visible)
                {
                    lblResetUserPINNotification.Text += Messages.SetAppletEnrollParamPage_SaveFingerprintsError;
                }
            }

            // A fingerprint box that is checked but can't be changed and has no explanation is
            // hidden. Because of that, UpdateEnrollParams skips it and the stored
            // RequireEnrollFingers value stays as it is.
            if (chbRequireEnrollFingers.Visible && chbRequireEnrollFingers.Checked && !chbRequireEnrollFingers.Enabled && !lblResetUserPINNotification.Visible)
            {
                chbRequireEnrollFingers.Visible = false;
            }

            base.OnActive();
            // Uses the final checked state. When it is false, the PIN boxes are disabled and
            // cleared before the switch below sets their panel.
            UpdatePasswordView(chkResetUserPIN.Checked);

            // Each mode decides whether label and usage can be edited and whether the PIN panel
            // shows. For example, Enroll shows the PIN panel under the same conditions as the
            // reset checkbox.
            switch (enrollWizardAppletParams.EnrollParamType)
            {
                case SetAppletEnrollParamType.EnrollWithoutPassword:
                    txbTokenLabel.Enabled = enrollWizardAppletParams.ChangeLabel;
                    txbTokenUsage.Enabled = enrollWizardAppletParams.ChangeUsage;
                    pnlPIN.Visible = false;
                    break;
                case SetAppletEnrollParamType.Enroll:
                    txbTokenLabel.Enabled = enrollWizardAppletParams.ChangeLabel;
                    txbTokenUsage.Enabled = enrollWizardAppletParams.ChangeUsage;
                    pnlPIN.Visible = adminContext && userPinIsEmpty && notClearToken; ;
                    break;
                case SetAppletEnrollParamType.EditOnly:
                    txbTokenLabel.Enabled = false;
                    txbTokenUsage.Enabled = false;
                    pnlPIN.Visible = false;
                    break;
                case SetAppletEnrollParamType.PINCodesOnly:
                    txbTokenLabel.Enabled = false;
                    txbTokenUsage.Enabled = false;
                    pnlPIN.Visible = true;
                    // In these modes the PIN boxes can be edited only while a reset is chosen;
                    // this repeats what UpdatePasswordView already set.
                    textBoxPassword.Enabled = chkResetUserPIN.Checked;
                    textBoxConfirm.Enabled = chkResetUserPIN.Checked;
                    break;
                case SetAppletEnrollParamType.EditPIN:
                    txbTokenLabel.Enabled = enrollWizardAppletParams.ChangeLabel;
                    txbTokenUsage.Enabled = enrollWizardAppletParams.ChangeUsage;
                    pnlPIN.Visible = true;
                    textBoxPassword.Enabled = chkResetUserPIN.Checked;
                    textBoxConfirm.Enabled = chkResetUserPIN.Checked;
                    break;
                default:
                    // Any other mode value throws, so the page can't be activated with an unknown
                    // mode.
                    throw new Exception(string.Format(Messages.SetAppletEnrollParamPage_UnsupportedSetAppletEnrollParamType, enrollWizardAppletParams.EnrollParamType));
            }

            // Applied after the switch, so a locked PIN always hides the PIN panel and the reset
            // checkbox, whatever the mode, and shows the PUK prompt in red.
            pnlPuk.Visible = isLocked;
            if (isLocked)
            {
                pnlPuk.Visible = true;
                pnlPIN.Visible = false;
                chkResetUserPIN.Visible = false;
                lblResetUserPINNotification.Visible = true;
                lblResetUserPINNotification.ForeColor = Color.Red;
                lblResetUserPINNotification.Text = Messages.SetAppletEnrollParamPage_UserPINIsBlockedEnterPuk;
            }
        }

        /// <summary>Событие перехода на следующий шаг</summary>
        public override void OnNext(ref int NextIndex)
        {
            // Checks without showing messages. On failure NextIndex is left unchanged and nothing
            // is stored.
            if (ValidateEnrollParams(false))
            {
                UpdateEnrollParams();

                // While the context has another applet to configure, the wizard goes back to the
                // info page for it; after the last applet, the base class picks the next page.
                if (WizardContext.MoveNextApplet())
                {
                    NextIndex = Wizard.GetPageIndex(typeof(AppletEnrollParamInfoPage).Name);
                }
                else
                    base.OnNext(ref NextIndex);
            }
        }

        /// <summary>
        /// Returns true when no PUK check is needed. It runs only when an unlock by PUK is pending
        /// and a PUK code is already stored in the params.
        /// </summary>
        private bool UnblockUserPinWithPukCode()
        {
            var result = true;

            // The PUK is read from the stored params, not from txbPukCode, so UpdateEnrollParams
            // must have copied it in before this runs.
            var currentEnrollDeviceInfo = EnrollWizardAppletParam;

            if (currentEnrollDeviceInfo.UnlockUserPIN
                && currentEnrollDeviceInfo.UserPinUnlockMethod == UserPinUnlockMethod.PUK
                && string.IsNullOrEmpty(currentEnrollDeviceInfo.PukCode) == false)
            {
                // Any exception that escapes RunSync, including one rethrown by the error callback
                // below, reaches the catch at the end, is shown as a warning and makes the result
                // false.
                var heavyTaskExecutor = new HeavyTaskExecutor(500, 60000, Messages.CRAutoResponseOnlinePage_Hint);
                try
                {
                    heavyTaskExecutor.RunSync(this, () =>
                    {
                        var applet = WizardContext.GetCurrentApplet(currentEnrollDeviceInfo);
                        if (applet == null)
                            throw new Exception(Messages.Common_AppletNotFound);

                        // PUK sessions exist only on the ITokenService2 interface; a token service
                        // without it fails with a not-supported message.
                        var tokenService2 = WizardHandler.TokenService as ITokenService2;
                        if (tokenService2 == null)
                            throw new NotSupportedException(Messages.Common_PukIsNotSupported);

                        using (var tokenSession = tokenService2.OpenSession(WizardContext.Token.GlobalId, applet.GlobalId))
                        {
                            // The lock state is tied to the plain session so that it can be
                            // refreshed after a failed PUK attempt.
                            var lockState1 = new TokenLockState(tokenSession, AuthFactorType.InternalPIN);
                            try
                            {
                                // A session authenticated with the PUK is opened and disposed at
                                // once. If no exception is thrown, UnlockUserPIN is cleared, so a
                                // later call skips this whole block.
                                using (tokenService2.OpenSession(WizardContext.Token.GlobalId, applet.GlobalId, TokenAuthType.PUK, currentEnrollDeviceInfo.PukCode)) { }
                                currentEnrollDeviceInfo.UnlockUserPIN = false;
                            }
                            catch (Exception ex)
                           {
                                lockState1.Refresh();
                                // Picks the error: a PUK now locked, or an invalid PUK together
                                // with the remaining tries. For example, PUKTrysMax null and
                                // PUKTrysCurrent 3 gives 10 - 3 = 7.
                                if (lockState1.IsPukLocked == true)
                                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_PUK_IS_LOCKED, ex);
                                else
                                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_PUK_IS_INVALID, ex, (lockState1.PUKTrysMax ?? 10) - lockState1.PUKTrysCurrent);
                            }
                        }
                    }, () => { result = true; }, () => { }, ex => { throw ex; });
                }
                catch (Exception ex)
                {
                    result = false;
                    MessageBox.Show(this, ex.Message, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                
                
            }

            return result;
        }

        /// <summary> Вызывается при переходе на случайной странице. </summary>
        public void UpdateContext()
        {
            // Shows messages on failure, and stores the input only when all checks pass.
            if (ValidateEnrollParams(true))
            {
                UpdateEnrollParams();
            }
        }

        /// <summary>Событие чтобы проверить корректность данных которые ввёл пользователь</summary>
        public override bool OnValidate()
        {
            // The order matters: input checks first, then the token call for the PUK, so the PUK
            // is not tried while the fields are still invalid.
            if (!ValidateEnrollParams(true))
                return false;

            if (!UnblockUserPinWithPukCode())
                return false;

            return base.OnValidate();
        }

        /// <summary> Обновление параметров устройства значениями из диалога </summary>
        protected void UpdateEnrollParams()
        {
            // Only visible controls are copied; hidden ones leave their stored values untouched.
            EnrollWizardAppletParams visualParams = EnrollWizardAppletParam;

            if (pnlLabel.Visible && txbTokenLabel.Visible)
                visualParams.Label = txbTokenLabel.Text;

            if (pnlLabel.Visible && txbTokenUsage.Visible)
                visualParams.Usage = txbTokenUsage.Text;

            if (chkResetUserPIN.Visible)
                visualParams.ResetUserPIN = chkResetUserPIN.Checked;

            if (chbRequireEnrollFingers.Visible)
                visualParams.RequireEnrollFingers = chbRequireEnrollFingers.Checked;

            // An empty or whitespace-only PIN is never stored, so the earlier UserPIN value
            // remains.
            if (pnlPIN.Visible && textBoxPassword.Enabled && !string.IsNullOrWhiteSpace(textBoxPassword.Text))
                visualParams.UserPIN = textBoxPassword.Text;
    

            // The PUK is stored without any check here; the checks take place in
            // ValidateEnrollParams.
            if(pnlPuk.Visible)
                visualParams.PukCode = txbPukCode.Text;
        }

        /// <summary> Проверка корректности введённых данных </summary>
        /// <param name="showMessage">Вывод сообщения об ошибке</param>
        protected bool ValidateEnrollParams(bool showMessage)
        {
            // Checks run in a fixed order and the first failure returns. The empty-label check
            // needs an enabled box, but the length check below does not, so a long label in a
            // disabled box still fails.
            if (txbTokenLabel.Visible && txbTokenLabel.Enabled && string.IsNullOrEmpty(txbTokenLabel.Text))
            {
                if (showMessage)
                    MessageBox.Show(this, string.Format(ErrorEmptyLabel, LocalizableAppletName), Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (txbTokenLabel.Visible && txbTokenLabel.Text.Length > LabelMaxLength)
            {
                if (showMessage)
                    MessageBox.Show(this, string.Format(ErrorGreat32Label, LocalizableAppletName), Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Neither usage check requires the box to be enabled.
            if (txbTokenUsage.Visible && string.IsNullOrEmpty(txbTokenUsage.Text))
            {
                if (showMessage)
                    MessageBox.Show(this, string.Format(ErrorEmptyUsage, LocalizableAppletName), Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (txbTokenUsage.Visible && txbTokenUsage.Text.Length > UsageMaxLength)
            {
                if (showMessage)
                    MessageBox.Show(this, ErrorGreat50Usage, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The PIN checks apply only while the PIN box is visible and enabled, that is, only
            // when a reset is chosen or a PUK-free mode enables it.
            if (textBoxPassword.Visible && textBoxPassword.Enabled && string.IsNullOrEmpty(textBoxPassword.Text))
            {
                if (showMessage)
                {
                    MessageBox.Show(this, string.Format(ErrorEmptyPin, LocalizableAppletName), Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    textBoxPassword.Focus();
                }
                return false;
            }

            if (textBoxPassword.Visible && textBoxPassword.Enabled && !ValidatePasswordConfirmation())
            {
                if (showMessage)
                {
                    MessageBox.Show(this, Messages.WIZ_PIN_RECONFIRM, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    textBoxConfirm.Focus();
                }
                return false;
            }

            // ValidatePassword also colours the box and sets the hint as it runs.
            if (textBoxPassword.Visible && textBoxPassword.Enabled && !ValidatePassword(AppletName))
            {
                if (showMessage)
                {
                    MessageBox.Show(this, string.Format(ErrorBadPin, LocalizableAppletName), Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    textBoxPassword.Focus();
                }
                return false;
            }

            // Both PUK checks depend on the visibility of the PUK label, which follows pnlPuk.
            if (lblPukCode.Visible && lblPukCode.Enabled && !ValidatePukCode())
            {
                if (showMessage)
                {
                    MessageBox.Show(this, String.Format(ErrorEmptyPuk, LocalizableAppletName), Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txbPukCode.Focus();
                }
                return false;
            }

            if (lblPukCode.Visible && lblPukCode.Enabled && !ValidatePukCodeConfirmation())
            {
                if (showMessage)
                {
                    MessageBox.Show(this, Messages.WIZ_PUK_RECONFIRM, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txbPukCodeConfirmation.Focus();
                }
                return false;
            }

            return true;
        }

        /// <summary>обработка события изменения состояния "сбросить пин-код включена или выключена"</summary>
        private void chkResetUserPIN_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePasswordView(chkResetUserPIN.Checked);
        }

        /// <summary> Изменение отображения пароля в зависимости от изменения состояния "сбросить пин-код" </summary>
        private void UpdatePasswordView(bool isResetPin)
        {
            // Setting Text to null below fires the TextChanged handlers, which colour the boxes
            // pink and show the hints. The colour and hint resets therefore have to follow each
            // clear.
            textBoxPassword.Enabled = isResetPin;
            textBoxConfirm.Enabled = isResetPin;

            if (!isResetPin)
            {
                textBoxConfirm.Text = null;
                labelConfirmationHint.Visible = false;
                textBoxConfirm.BackColor = SystemColors.Control;

                textBoxPassword.Text = null;
                textBoxPassword.BackColor = SystemColors.Control;
                labelPasswordHint.Visible = false;
            }

            textBoxConfirm.Enabled = isResetPin;
            textBoxPassword.Enabled = isResetPin;

            // Re-colours the boxes only when a reset is chosen and m_Parent exists and is visible.
            if (isResetPin && m_Parent != null && m_Parent.Visible)
            {
                ValidatePassword(AppletName);
                ValidatePasswordConfirmation();
            }
        }

        #region Пароль и токен

        /// <summary>Проверка пароля</summary>
        /// <param name="appletName">Имя приложение для которого создаётся пин код</param>
        protected bool ValidatePassword(string appletName)
        {
            String validationMessage = null;

            // An empty PIN always fails. A non-empty PIN passes unless a quality validator is
            // found and rejects it.
            if (string.IsNullOrEmpty(textBoxPassword.Text))
            {
                validationMessage = Messages.WIZ_PIN_IS_EMPTY;
            }
            else
            {
                var extensionManager = ((IWizard) Wizard).Handler.ExtensionManager;
                if (extensionManager != null)
                {
                    try
                    {
                        // The extension is looked up per applet, for example "PIN_VALIDATOR_X" for
                        // an applet named X.
                        String pinValidationExtensionName = String.Format("PIN_VALIDATOR_{0}", appletName);
                        IPINQualityValidatorExtension pinValidationExtension =
                            extensionManager.GetExtension<IPINQualityValidatorExtension>(pinValidationExtensionName);

                        // Нормальная ситуация: Для аплета нет валидации качества пинкода
                        if (pinValidationExtension != null && pinValidationExtension.ValidatePIN() &&
                            EnrollWizardAppletParam.InitProfile != null)
                        {
                            PasswordQuality passwordQuality =
                                pinValidationExtension.GetPINQuality(EnrollWizardAppletParam.InitProfile);

                            // не null если расширение есть и включено
                            if (passwordQuality != null)
                                PasswordQualityValidator.Validate(textBoxPassword.Text, passwordQuality,
                                    out validationMessage);
                        }
                    }
                    catch (ExtMgrException cacheEx)
                    {
                        // A failed lookup by name counts as "no validator" and the PIN passes; any
                        // other extension-manager error is rethrown.
                        if (cacheEx.ID != ExtMgrException.E_EAP_EXTENSION_RESOLVE_BY_NAME_EXCEPTION)
                            throw;
                    }
                }
            }

            // The text returned by the validator is shown in the hint label, and the box turns
            // pink.
            if (!string.IsNullOrEmpty(validationMessage))
            {
                labelPasswordHint.Text = validationMessage;
                textBoxPassword.BackColor = Color.LightPink;
                labelPasswordHint.Visible = true;
                return false;
            }

            labelPasswordHint.Text = "";
            textBoxPassword.BackColor = Color.LightGreen;
            labelPasswordHint.Visible = false;
            return true;
        }

        /// <summary>Проверка подтверждения пароля</summary>
        protected bool ValidatePasswordConfirmation()
        {
            var result = false;
            // An ordinal string compare; two empty boxes match and count as confirmed.
            if (textBoxPassword.Text != textBoxConfirm.Text)
            {
                labelConfirmationHint.Text = Messages.WIZ_PIN_RECONFIRM;
                textBoxConfirm.BackColor = Color.LightPink;
                labelConfirmationHint.Visible = true;
            }
            else
            {
                labelConfirmationHint.Text = "";
                textBoxConfirm.BackColor = Color.LightGreen;
                labelConfirmationHint.Visible = false;
                result = true;
            }
            return result;
        }

        /// <summary> Событие изменения пароля в поле ввода. </summary>
        protected virtual void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            ValidatePassword(AppletName);

            // The confirmation is re-checked only once something has been typed there, so an
            // untouched confirm box is not flagged while the PIN is being typed.
            if (!string.IsNullOrEmpty(textBoxConfirm.Text))
            {
                ValidatePasswordConfirmation();
            }
        }

        /// <summary>Событие активации элемента ввода пароля. Выделяет зону редактирования.</summary>
        protected virtual void textBoxPassword_Enter(object sender, EventArgs e)
        {
            textBoxPassword.SelectAll();
            ValidatePassword(AppletName);
        }

        /// <summary> Событие активации элемента ввода подтверждения пароля. Выделяет зону редактирования.</summary>
        protected virtual void textBoxConfirmation_Enter(object sender, EventArgs e)
        {
            textBoxConfirm.SelectAll();

            // Entering the confirm box with both boxes empty leaves its colour unchanged.
            if (!string.IsNullOrEmpty(textBoxPassword.Text) || !string.IsNullOrEmpty(textBoxConfirm.Text))
                ValidatePasswordConfirmation();
        }

        /// <summary>Событие изменения подтверждения пароля в поле ввода.</summary>
        protected virtual void textBoxConfirmation_TextChanged(object sender, EventArgs e)
        {
            ValidatePasswordConfirmation();
        }

        #endregion

        #region ПУК-код

        /// <summary> Событие активации элемента ввода ПУК. Выделяет зону редактирования.</summary>
        private void txbPukCode_Enter(object sender, EventArgs e)
        {
            txbPukCode.SelectAll();
            ValidatePukCode();
        }



        /// <summary>Событие изменения ПУК-кода в поле ввода.</summary>
        private void txbPukCode_TextChanged(object sender, EventArgs e)
        {
            // Mirrors the PIN handler: the confirmation is re-checked only when it isn't empty.
            ValidatePukCode();

            if (!string.IsNullOrEmpty(txbPukCodeConfirmation.Text))
            {
                ValidatePukCodeConfirmation();
            }
        }

        /// <summary>Событие изменения подтверждения ПУК-кода в поле ввода.</summary>
        private void txbPukCodeConfirmation_TextChanged(object sender, EventArgs e)
        {
            ValidatePukCodeConfirmation();
        }

        /// <summary> Событие активации элемента ввода подтверждения ПУК-кода. Выделяет зону редактирования.</summary>
        private void txbPukCodeConfirmation_Enter(object sender, EventArgs e)
        {
            txbPukCodeConfirmation.SelectAll();
            if (!string.IsNullOrEmpty(txbPukCode.Text) || !string.IsNullOrEmpty(txbPukCodeConfirmation.Text))
                ValidatePukCodeConfirmation();
        }

        /// <summary>Проверка ввода ПУК-кода</summary>
        protected bool ValidatePukCode()
        {
            bool result;

            // Only emptiness is checked; the PUK's length and format are not checked here.
            if (string.IsNullOrEmpty(txbPukCode.Text))
            {
                lblPukCodeHint.Text = Messages.WIZ_PUK_IS_EMPTY;
                txbPukCode.BackColor = Color.LightPink;
                lblPukCodeHint.Visible = true;
                result = false;
            }
            else
            {
                lblPukCodeHint.Text = string.Empty;
                txbPukCode.BackColor = Color.LightGreen;
                lblPukCodeHint.Visible = false;
                result = true;
            }

            return result;
        }

        /// <summary>Проверка ввода подтверждения ПУК-кода</summary>
        protected bool ValidatePukCodeConfirmation()
        {
            bool result;

            // Two empty PUK boxes match and pass this check.
            if (txbPukCode.Text != txbPukCodeConfirmation.Text)
            {
                lblPukConfirmationHint.Text = Messages.WIZ_PUK_RECONFIRM;
                txbPukCodeConfirmation.BackColor = Color.LightPink;
                lblPukConfirmationHint.Visible = true;
                result = false;
            }
            else
            {
                lblPukConfirmationHint.Text = string.Empty;
                txbPukCodeConfirmation.BackColor = Color.LightGreen;
                lblPukConfirmationHint.Visible = false;
                result = true;
            }

            return result;
        }

        #endregion


        /// <summary>
        /// Освобождает занятые диалогом ресурсы
        /// </summary>
        /// <param name="disposing">Требуется ли освобождение ресурсов</param>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer container and its components, and then the base page.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do no modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(SetAppletEnrollParamPage));
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.pnlCodeInputContainer = new System.Windows.Forms.Panel();
            this.pnlPIN = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelConfirmationHint = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelPasswordHint = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.languageIndicator2 = new SYRERIX.Common.UI.LanguageIndicator();
            this.textBoxConfirm = new System.Windows.Forms.TextBox();
            this.languageIndicator1 = new SYRERIX.Common.UI.LanguageIndicator();
            this.pnlPuk = new System.Windows.Forms.Panel();
            this.lblPukCode = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lblPukConfirmationHint = new System.Windows.Forms.Label();
            this.lblPukCodeConfirmation = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.lblPukCodeHint = new System.Windows.Forms.Label();
            this.txbPukCode = new System.Windows.Forms.TextBox();
            this.languageIndicator3 = new SYRERIX.Common.UI.LanguageIndicator();
            this.txbPukCodeConfirmation = new System.Windows.Forms.TextBox();
            this.languageIndicator4 = new SYRERIX.Common.UI.LanguageIndicator();
            this.pnlLabel = new System.Windows.Forms.Panel();
            this.txbTokenUsage = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txbTokenLabel = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chbRequireEnrollFingers = new System.Windows.Forms.CheckBox();
            this.chkResetUserPIN = new System.Windows.Forms.CheckBox();
            this.lblResetUserPINNotification = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            this.pnlCodeInputContainer.SuspendLayout();
            this.pnlPIN.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlPuk.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.pnlLabel.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHint
            // 
            resources.ApplyResources(this.labelHint, "labelHint");
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this.tableLayoutPanel);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            resources.ApplyResources(this.errorProvider, "errorProvider");
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.pnlCodeInputContainer, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.pnlLabel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.chbRequireEnrollFingers, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.chkResetUserPIN, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.lblResetUserPINNotification, 0, 5);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // pnlCodeInputContainer
            // 
            resources.ApplyResources(this.pnlCodeInputContainer, "pnlCodeInputContainer");
            this.pnlCodeInputContainer.Controls.Add(this.pnlPIN);
            this.pnlCodeInputContainer.Controls.Add(this.pnlPuk);
            this.pnlCodeInputContainer.Name = "pnlCodeInputContainer";
            // 
            // pnlPIN
            // 
            this.pnlPIN.Controls.Add(this.label3);
            this.pnlPIN.Controls.Add(this.panel1);
            this.pnlPIN.Controls.Add(this.label2);
            this.pnlPIN.Controls.Add(this.panel2);
            this.pnlPIN.Controls.Add(this.textBoxPassword);
            this.pnlPIN.Controls.Add(this.languageIndicator2);
            this.pnlPIN.Controls.Add(this.textBoxConfirm);
            this.pnlPIN.Controls.Add(this.languageIndicator1);
            resources.ApplyResources(this.pnlPIN, "pnlPIN");
            this.pnlPIN.Name = "pnlPIN";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelConfirmationHint);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // labelConfirmationHint
            // 
            this.labelConfirmationHint.AutoEllipsis = true;
            resources.ApplyResources(this.labelConfirmationHint, "labelConfirmationHint");
            this.labelConfirmationHint.BackColor = System.Drawing.Color.Gold;
            this.labelConfirmationHint.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelConfirmationHint.Name = "labelConfirmationHint";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelPasswordHint);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // labelPasswordHint
            // 
            this.labelPasswordHint.AutoEllipsis = true;
            resources.ApplyResources(this.labelPasswordHint, "labelPasswordHint");
            this.labelPasswordHint.BackColor = System.Drawing.Color.Gold;
            this.labelPasswordHint.ForeColor = System.Drawing.SystemColors.InfoText;
            this.labelPasswordHint.Name = "labelPasswordHint";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
            this.textBoxPassword.Enter += new System.EventHandler(this.textBoxPassword_Enter);
            // 
            // languageIndicator2
            // 
            this.languageIndicator2.AttachedTo = this.textBoxConfirm;
            this.languageIndicator2.BackColor = System.Drawing.Color.RoyalBlue;
            this.languageIndicator2.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.languageIndicator2, "languageIndicator2");
            this.languageIndicator2.Name = "languageIndicator2";
            this.languageIndicator2.TabStop = false;
            // 
            // textBoxConfirm
            // 
            resources.ApplyResources(this.textBoxConfirm, "textBoxConfirm");
            this.textBoxConfirm.Name = "textBoxConfirm";
            this.textBoxConfirm.UseSystemPasswordChar = true;
            this.textBoxConfirm.TextChanged += new System.EventHandler(this.textBoxConfirmation_TextChanged);
            this.textBoxConfirm.Enter += new System.EventHandler(this.textBoxConfirmation_Enter);
            // 
            // languageIndicator1
            // 
            this.languageIndicator1.AttachedTo = this.textBoxPassword;
            this.languageIndicator1.BackColor = System.Drawing.Color.RoyalBlue;
            this.languageIndicator1.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.languageIndicator1, "languageIndicator1");
            this.languageIndicator1.Name = "languageIndicator1";
            this.languageIndicator1.TabStop = false;
            // 
            // pnlPuk
            // 
            this.pnlPuk.Controls.Add(this.lblPukCode);
            this.pnlPuk.Controls.Add(this.panel4);
            this.pnlPuk.Controls.Add(this.lblPukCodeConfirmation);
            this.pnlPuk.Controls.Add(this.panel5);
            this.pnlPuk.Controls.Add(this.txbPukCode);
            this.pnlPuk.Controls.Add(this.languageIndicator3);
            this.pnlPuk.Controls.Add(this.txbPukCodeConfirmation);
            this.pnlPuk.Controls.Add(this.languageIndicator4);
            resources.ApplyResources(this.pnlPuk, "pnlPuk");
            this.pnlPuk.Name = "pnlPuk";
            // 
            // lblPukCode
            // 
            resources.ApplyResources(this.lblPukCode, "lblPukCode");
            this.lblPukCode.Name = "lblPukCode";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.lblPukConfirmationHint);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // lblPukConfirmationHint
            // 
            this.lblPukConfirmationHint.AutoEllipsis = true;
            resources.ApplyResources(this.lblPukConfirmationHint, "lblPukConfirmationHint");
            this.lblPukConfirmationHint.BackColor = System.Drawing.Color.Gold;
            this.lblPukConfirmationHint.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblPukConfirmationHint.Name = "lblPukConfirmationHint";
            // 
            // lblPukCodeConfirmation
            // 
            resources.ApplyResources(this.lblPukCodeConfirmation, "lblPukCodeConfirmation");
            this.lblPukCodeConfirmation.Name = "lblPukCodeConfirmation";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.lblPukCodeHint);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // lblPukCodeHint
            // 
            this.lblPukCodeHint.AutoEllipsis = true;
            resources.ApplyResources(this.lblPukCodeHint, "lblPukCodeHint");
            this.lblPukCodeHint.BackColor = System.Drawing.Color.Gold;
            this.lblPukCodeHint.ForeColor = System.Drawing.SystemColors.InfoText;
            this.lblPukCodeHint.Name = "lblPukCodeHint";
            // 
            // txbPukCode
            // 
            resources.ApplyResources(this.txbPukCode, "txbPukCode");
            this.txbPukCode.Name = "txbPukCode";
            this.txbPukCode.UseSystemPasswordChar = true;
            this.txbPukCode.TextChanged += new System.EventHandler(this.txbPukCode_TextChanged);
            this.txbPukCode.Enter += new System.EventHandler(this.txbPukCode_Enter);
            // 
            // languageIndicator3
            // 
            this.languageIndicator3.AttachedTo = this.txbPukCodeConfirmation;
            this.languageIndicator3.BackColor = System.Drawing.Color.RoyalBlue;
            this.languageIndicator3.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.languageIndicator3, "languageIndicator3");
            this.languageIndicator3.Name = "languageIndicator3";
            this.languageIndicator3.TabStop = false;
            // 
            // txbPukCodeConfirmation
            // 
            resources.ApplyResources(this.txbPukCodeConfirmation, "txbPukCodeConfirmation");
            this.txbPukCodeConfirmation.Name = "txbPukCodeConfirmation";
            this.txbPukCodeConfirmation.UseSystemPasswordChar = true;
            this.txbPukCodeConfirmation.TextChanged += new System.EventHandler(this.txbPukCodeConfirmation_TextChanged);
            this.txbPukCodeConfirmation.Enter += new System.EventHandler(this.txbPukCodeConfirmation_Enter);
            // 
            // languageIndicator4
            // 
            this.languageIndicator4.AttachedTo = this.txbPukCode;
            this.languageIndicator4.BackColor = System.Drawing.Color.RoyalBlue;
            this.languageIndicator4.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.languageIndicator4, "languageIndicator4");
            this.languageIndicator4.Name = "languageIndicator4";
            this.languageIndicator4.TabStop = false;
            // 
            // pnlLabel
            // 
            resources.ApplyResources(this.pnlLabel, "pnlLabel");
            this.pnlLabel.Controls.Add(this.txbTokenUsage);
            this.pnlLabel.Controls.Add(this.label1);
            this.pnlLabel.Controls.Add(this.txbTokenLabel);
            this.pnlLabel.Controls.Add(this.label5);
            this.pnlLabel.Name = "pnlLabel";
            // 
            // txbTokenUsage
            // 
            resources.ApplyResources(this.txbTokenUsage, "txbTokenUsage");
            this.txbTokenUsage.Name = "txbTokenUsage";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txbTokenLabel
            // 
            resources.ApplyResources(this.txbTokenLabel, "txbTokenLabel");
            this.txbTokenLabel.Name = "txbTokenLabel";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // chbRequireEnrollFingers
            // 
            resources.ApplyResources(this.chbRequireEnrollFingers, "chbRequireEnrollFingers");
            this.chbRequireEnrollFingers.Name = "chbRequireEnrollFingers";
            this.chbRequireEnrollFingers.UseVisualStyleBackColor = true;
            // 
            // chkResetUserPIN
            // 
            resources.ApplyResources(this.chkResetUserPIN, "chkResetUserPIN");
            this.chkResetUserPIN.Name = "chkResetUserPIN";
            this.chkResetUserPIN.UseVisualStyleBackColor = true;
            this.chkResetUserPIN.CheckedChanged += new System.EventHandler(this.chkResetUserPIN_CheckedChanged);
            // 
            // lblResetUserPINNotification
            // 
            resources.ApplyResources(this.lblResetUserPINNotification, "lblResetUserPINNotification");
            this.lblResetUserPINNotification.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblResetUserPINNotification.Name = "lblResetUserPINNotification";
            // 
            // SetAppletEnrollParamPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SetAppletEnrollParamPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.pnlCodeInputContainer.ResumeLayout(false);
            this.pnlPIN.ResumeLayout(false);
            this.pnlPIN.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.pnlPuk.ResumeLayout(false);
            this.pnlPuk.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.pnlLabel.ResumeLayout(false);
            this.pnlLabel.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Disposed in Dispose; holds the components created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        /// <summary>
        /// Shares pnlCodeInputContainer with pnlPuk; UpdateUI hides this panel whenever the PUK
        /// panel is shown.
        /// </summary>
        private System.Windows.Forms.Panel pnlPIN;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.Label labelConfirmationHint;
        protected System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel2;
        protected System.Windows.Forms.Label labelPasswordHint;
        protected System.Windows.Forms.TextBox textBoxPassword;
        protected SYRERIX.Common.UI.LanguageIndicator languageIndicator2;
        protected System.Windows.Forms.TextBox textBoxConfirm;
        private SYRERIX.Common.UI.LanguageIndicator languageIndicator1;
        /// <summary>
        /// Holds both the label and usage boxes, so hiding it stops UpdateEnrollParams from copying
        /// either value.
        /// </summary>
        private System.Windows.Forms.Panel pnlLabel;
        private System.Windows.Forms.TextBox txbTokenLabel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Its CheckedChanged event calls UpdatePasswordView, so checking or unchecking it enables,
        /// or disables and clears, the PIN boxes.
        /// </summary>
        private System.Windows.Forms.CheckBox chkResetUserPIN;
        private System.Windows.Forms.CheckBox chbRequireEnrollFingers;
        private System.Windows.Forms.Label lblResetUserPINNotification;
        private System.Windows.Forms.Panel pnlCodeInputContainer;
        /// <summary>
        /// Shown only when the user PIN is locked for PUK unlock; its visibility also controls
        /// whether UpdateEnrollParams stores the PUK.
        /// </summary>
        private System.Windows.Forms.Panel pnlPuk;
        protected System.Windows.Forms.Label lblPukCode;
        protected System.Windows.Forms.Panel panel4;
        protected System.Windows.Forms.Label lblPukConfirmationHint;
        protected System.Windows.Forms.Label lblPukCodeConfirmation;
        private System.Windows.Forms.Panel panel5;
        protected System.Windows.Forms.Label lblPukCodeHint;
        /// <summary>
        /// Wired to the Enter and TextChanged handlers that validate the PUK and colour the box.
        /// </summary>
        protected System.Windows.Forms.TextBox txbPukCode;
        protected SYRERIX.Common.UI.LanguageIndicator languageIndicator3;
        protected System.Windows.Forms.TextBox txbPukCodeConfirmation;
        private SYRERIX.Common.UI.LanguageIndicator languageIndicator4;
        private System.Windows.Forms.TextBox txbTokenUsage;

        #endregion
    }
}
