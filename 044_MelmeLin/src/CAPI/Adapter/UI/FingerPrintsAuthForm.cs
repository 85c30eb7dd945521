/*
 * Runs a dialog that authenticates by fingerprint, PIN or both, as chosen by AuthFactorType. The
 * constructor wires a FingerPrintsAuthController to the hands view; choosing a finger in the view
 * stops any running scan and starts a new one for that finger. Each finished template is stored
 * under its finger and exposed through MatchTemplates, and the PIN text box is exposed through
 * Pin. The dialog closes with OK automatically once a template arrives, unless PinAndBio still
 * needs a typed PIN, in which case Accept runs ValidateData first. Closing the form detaches the
 * controller handlers and stops the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Bio;
using MelmeLin.Common;
using SYRERIX.Common.UI;
using Log = log4net;

namespace MelmeLin.CAPI.Adapter.UI
{
    /// <summary> Форма аутентификации по отпечатку </summary>
    public partial class FingerPrintsAuthForm : Form
    {
        /// <summary> Логер </summary>
        private static readonly Log.ILog logger = Log.LogManager.GetLogger(typeof(FingerPrintsAuthForm));

        /// <summary> Отпечатки, доступные для аутентификации </summary>
        private readonly IFingerInfo[] _fingers;

        /// <summary> Тип аутентификации </summary>
        private readonly AuthFactorType _authType;

        /// <summary> Контроллер аутентификации </summary>
        private readonly FingerPrintsAuthController _authController;

        /// <summary> Считанные шаблоны по отпечаткам </summary>
        private readonly Dictionary<IFingerInfo, IMatchTemplate> _fingerMatchTemplates;

        /// <summary> Пин, переданный как параметр </summary>
        private readonly string _pin;

        /// <summary> Параметры считывателя отпечатка </summary>
        private readonly FingerPrintsSettings _settings;

        /// <summary> Признак блокировки биометрии </summary>
        private readonly bool _bioIsLocked;

        /// <summary> Конструктор по умолчанию </summary>
        public FingerPrintsAuthForm()
        {
            // Only builds the controls; with this constructor alone the readonly fields stay null
            // or default and no controller exists.
            InitializeComponent();
        }

        /// <summary> Конструктор авторизации </summary>
        /// <param name="tokenService"> Периферия </param>
        /// <param name="settings"> Параметры считывтеля отпечатка </param>
        public FingerPrintsAuthForm(ITokenService tokenService, IFingerInfo[] fingers, AuthFactorType authType, FingerPrintsSettings settings, string pin = null, bool bioIsLocked = false)
            : this()
        {
            _fingers = fingers;
            _authType = authType;
            _pin = pin;
            _settings = settings;
            _bioIsLocked = bioIsLocked;

            // Built with the same settings that UpdateView later reads for the reader list.
            _authController = new FingerPrintsAuthController(tokenService, settings);
            _authController.OnMatchTemplateDone += MatchTemplateDone;
            // Controller progress text goes straight to the hands view.
            _authController.OnProcessInfo += handsView.SetProcessInfo;
            _authController.ImagePreview = handsView.ImagePreview;

            // Keys are finger infos, so scanning the same finger again replaces its earlier
            // template.
            _fingerMatchTemplates = new Dictionary<IFingerInfo, IMatchTemplate>();

            // Для автоматизации устанволена возможность задавать пин как параметр
            UpdateView();

            // Subscribed only after UpdateView, so a selection change raised while the view is
            // being set up does not start a scan.
            handsView.OnSelectedFingerChanged += SelectedFingerChanged;
        }

        /// <summary> Обновление представления формы </summary>
        private void UpdateView()
        {
            handsView.SetAuthFingerInfo(_fingers);
            handsView.Init(_settings.Readers);
            // The label text holds the localized "or" word; for PinAndBio it is swapped for "and",
            // otherwise it is replaced by itself.
            lblPinInfo.Text = lblPinInfo.Text.Replace(Localization.Messages.FingerPrintsAuthForm_Or, _authType == AuthFactorType.PinAndBio ? Localization.Messages.FingerPrintsAuthForm_And : Localization.Messages.FingerPrintsAuthForm_Or);

            // For example, with PinOrBio and no PIN passed, the input is shown; with Bio, or with
            // a nonblank PIN passed, it is hidden.
            bool needShowPinInput = ((_authType == AuthFactorType.PinAndBio || _authType == AuthFactorType.PinOrBio) && String.IsNullOrWhiteSpace(_pin));

            // A passed PIN is put in the text box, so Pin returns it even while the box is hidden.
            tbPin.Text = _pin ?? String.Empty;
            gbPin.Visible = needShowPinInput;
            // The form shrinks by the group's height when the PIN input is hidden.
            Height -= (needShowPinInput ? 0 : gbPin.Height);
            // Accept is hidden together with the PIN input, so in that case the dialog can only
            // finish through MatchTemplateDone or Cancel.
            btnAccept.Visible = needShowPinInput;
        }

        #region Предоставляемые данные

        /// <summary> Шаблоны считаных отпечатков </summary>
        public IMatchTemplate[] MatchTemplates
        {
            // Null templates are filtered out, so an empty array means no usable fingerprint has
            // been read.
            get { return _fingerMatchTemplates.Values.Where(x => x != null).ToArray(); }
        }

        /// <summary> Пин, введенный пользователем для аутентификации</summary>
        public string Pin
        {
            get { return tbPin.Text; }
        }
        #endregion

        #region Функции

        /// <summary> Запуск сканирования отпечатка </summary>
        private void StartScan(IFingerInfo finger)
        {
            try
            {
                // Both checks throw, so the user sees the message in the catch block below.
                if (finger == null)
                    throw new Exception(Localization.Messages.FingerPrintsEnrollForm_SelectFinger);
                if (handsView.SelectedReader == null)
                    throw new Exception(Localization.Messages.FingerPrintsEnrollForm_ScannerIsNotSelected);

                // The controls switch to the running state before Start and are switched back in
                // the catch if starting fails.
                UpdateControlStates(true);
                _authController.SelectedFingerInfo = finger;
                _authController.Start(handsView.SelectedFingerNumber, handsView.SelectedReader);
            }
            catch (Exception ex)
            {
                logger.Debug("_authController.Start", ex);
                ErrorMessageBox.Show(this, ex, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                UpdateControlStates(false);
            }
        }

        /// <summary> Обработчик события готовности шаблона для сравнения </summary>
        private void MatchTemplateDone(int fingerNumber, IMatchTemplate template)
        {
            // The work is posted through InvokeAsync because it touches controls.
            this.InvokeAsync(() =>
            {
                // The key is the finger selected in the view at this moment, not the fingerNumber
                // argument.
                _fingerMatchTemplates[handsView.GetSelectedFingerInfo()] = template;

                // Setting -1 clears the selection in the view before the view's state is switched
                // off.
                handsView.SelectedFingerNumber = -1;
                handsView.SetState(false);

                // Only PinAndBio without a passed PIN keeps the form open, prompting for a PIN if
                // the box is blank or for a click on OK otherwise; every other type closes with OK
                // right away.
                if (_authType == AuthFactorType.PinAndBio && String.IsNullOrWhiteSpace(_pin))
                {
                    handsView.SetProcessInfo(String.IsNullOrWhiteSpace(Pin) ? Localization.Messages.FingerPrintsAuthForm_ConfirmPin : Localization.Messages.FingerPrintsAuthForm_ClieckOkProcessInfo, true);
                    return;
                }

                DialogResult = DialogResult.OK;
                Close();
            });
        }

        /// <summary> Проверка корректности результатов аутентификации по отпечатку </summary>
        private bool ValidateData()
        {
            bool ret = true;
            String message = String.Empty;

            // Counts only non-null templates, through MatchTemplates.
            bool biometricIsEmpty = MatchTemplates.Length == 0;
            bool isPinEmpty = String.IsNullOrWhiteSpace(Pin);

            switch (_authType)
            {
                case AuthFactorType.Bio:
                    ret = !biometricIsEmpty;
                    message = ret ? String.Empty : Localization.Messages.FingerPrintsAuthForm_AttachFinger;
                    break;
                case AuthFactorType.PinAndBio:
                    ret = !biometricIsEmpty && !isPinEmpty;
                    message = ret ? String.Empty : Localization.Messages.FingerPrintsAuthForm_AttachFingerAndEnterPin;
                    break;
                case AuthFactorType.PinOrBio:
                    // Either factor is enough here: a template with a blank PIN gives true.
                    ret = !biometricIsEmpty || !isPinEmpty;
                    // When biometrics are locked, the message only concerns the PIN; for example,
                    // a blank PIN and no templates give false and a PIN prompt.
                    if (!_bioIsLocked)
                        message = ret ? String.Empty : Localization.Messages.FingerPrintsAuthForm_AttachFingerOrEnterPin;
                    else
                        // Если биометрия заблокирована, тогда вводим пин. Пин СИО=ПИН
                        message = isPinEmpty ? Localization.Messages.FingerPrintsAuthForm_ConfirmPin : String.Empty;
                    break;
                // Any other type keeps ret true, so Accept closes the form.
                default:
                    break;
            }

            if (!ret)
                handsView.SetProcessInfo(message, true);
            return ret;
        }

        #endregion

        #region События компонентов

        /// <summary> Обработчик события выбора пальца </summary>
        private void SelectedFingerChanged(IFingerInfo finger)
        {
            // The previous scan is stopped first, so only one capture runs at a time.
            _authController.Stop();

            StartScan(finger);
            // The reader is told the chosen finger only after the scan has been started.
            UpdateReader(finger);
        }

        /// <summary> Обновление активного считывателя </summary>
        private void UpdateReader(IFingerInfo fingerInfo)
        {
            if (handsView.SelectedReader == null || fingerInfo == null)
                return;
            // Readers that do not implement ISelectFingerBehavior are left untouched.
            if (!(handsView.SelectedReader as ISelectFingerBehavior is ISelectFingerBehavior behavior))
                return;

            behavior.SelectFinger(fingerInfo.FingerIndex);
        }

        /// <summary> Обновление состояния элементов управления </summary>
        private void UpdateControlStates(bool isRun)
        {
            // Posted through InvokeAsync because the method is called from the catch block in
            // StartScan as well as before the controller starts.
            this.InvokeAsync(() =>
            {
                handsView.UpdateControlStates(isRun);
            });
        }
        #endregion

        private void FingerPrintsAuthForm_Load(object sender, EventArgs e)
        {
            // Смоделируем поведение, как будто пользователь так же выбрал отпечаток
            if (_bioIsLocked)
            {
                // With biometrics locked, no finger is selected, so no scan starts and only the
                // PIN path remains.
                handsView.SetBioLock();
                handsView.SetProcessInfo(Localization.Messages.FingerPrintsAuthForm_ConfirmPin, false);
                return;
            }

            // The view numbers fingers from one, so a FingerIndex of 0 selects finger 1; with
            // several fingers the user is asked to pick one.
            if (_fingers.Length == 1)
                handsView.SelectedFingerNumber = (int)_fingers[0].FingerIndex + 1;
            else
                handsView.SetProcessInfo(Localization.Messages.FingerPrintsEnrollForm_SelectFinger, false);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            // Accept is only visible when the PIN input is shown, so this check covers the
            // PIN-based cases.
            if (!ValidateData())
                return;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void FingerPrintsAuthForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Отпишемся от событий, иначе прописка в системе мешает очистке памяти
            this.InvokeAsync(() =>
            {
                // The handlers are removed and the controller is stopped on the UI thread; a
                // failure is logged and then rethrown.
                try
                {
                    _authController.OnMatchTemplateDone -= MatchTemplateDone;
                    _authController.OnProcessInfo -= handsView.SetProcessInfo;
                    _authController.ImagePreview = null;
                    _authController.Stop();
                }
                catch (Exception ex)
                {
                    logger.Debug("Auth FORM !!!", ex);
                    throw;
                }                
            });
            
        }
    }
}
