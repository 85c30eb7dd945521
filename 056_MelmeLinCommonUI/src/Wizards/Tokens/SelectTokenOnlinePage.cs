/*
 * Shows a wizard page that lists the security tokens currently connected and lets the user pick
 * one for the wizard's current mode. The list comes from one of two sources: an online device
 * dispatcher extension, whose status-change events rebuild the list on the UI thread, or, when no
 * such extension exists, a background call to the token service started through a delegate's
 * BeginInvoke and finished in a completion callback. Each row's Tag holds the physical token, and
 * rows are tinted when their stored state makes them unusable in the current mode. On Next, the
 * selected row is checked, merged with its stored server record, and written into the shared
 * wizard context that the following pages read. The field m_SelectedTokenId carries the previously
 * chosen token across a list rebuild so that token is selected again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PostSharp.Aspects;
using SYRERIX.Common.Tracing;
using SYRERIX.WizardFramework;

using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel;


using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.Tokens;
using MelmeLin.Common;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.HeavyTaskExecutors;
using MelmeLin.Common.UI.Localization;
using Resources = MelmeLin.Common.UI.Localization.Resources;
using Messages = MelmeLin.Common.UI.Localization.Messages;
using SYRERIX.Common.Net35Extensions;
using SYRERIX.Common.Net35Extensions.UI;
using Action = System.Action;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Выбор токена
    /// </summary>
    public class SelectTokenOnlinePage : CustomPage
    {
        /// <summary>
        /// Global id of the token already held by the wizard context when the page was activated,
        /// or null. Both list builders compare it case-insensitively with each token id to
        /// preselect that row. Only the background-enumeration path clears it afterwards.
        /// </summary>
        string m_SelectedTokenId;

        public SelectTokenOnlinePage()
        {
            // The localized texts assigned below replace whatever the designer resources applied
            // to these labels.
            InitializeComponent();
            // True until the first activation looks up the dispatcher. ListTokensStart also clears
            // it when it falls back to background enumeration.
            _firstActivate = true;
            labelHint.Text = Messages.SelectTokenOnlinePage_Hint;
            labelDescription.Text = Messages.SelectTokenOnlinePage_Description;
            lblTokenList.Text = Messages.SelectTokenOnlinePage_TokenList;
            // Highlighting is on by default. Callers can turn it off before the list is built.
            HighlightTokenStates = true;
        }

        /// <summary>
        /// The dispatcher may raise this event from another thread, so Sync runs the rebuild on the
        /// UI thread and blocks until it finishes. Pages that are already disposed are skipped so
        /// no disposed control is touched.
        /// </summary>
        private void OnlineDeviceDispatcher_StatusChanged(object sender, EventArgs e)
        {
            if (IsDisposed == false)
                Sync(RefreshListTokens);
        }

        /// <summary>
        /// Контекст мастера работы с ключевыми носителями.
        /// </summary>
        public new TokenWizardContext WizardContext
        {
            // Shadows the base context with the token-specific one. The cast throws
            // InvalidCastException if the hosting wizard does not implement IWizard.
            get { return ((IWizard)Wizard).TokenWizardContext; }
        }

        bool _firstActivate;
        /// <summary>
        /// Null when the wizard has no IOnlineDeviceDispatcher extension, and this decides which
        /// listing path is used. Once found, it is kept for the page's lifetime.
        /// </summary>
        IOnlineDeviceDispatcher _onlineDeviceDispatcher;
        bool _highlightTokenStates;

        /// <summary>
        /// Включает или отключает выделение токенов, которые нельзя использовать в выбранном режиме мастера.
        /// </summary>
        public bool HighlightTokenStates
        {
            get { return _highlightTokenStates; }
            set { _highlightTokenStates = value; }
        }

        private IWizardHandler WizardHandler
        {
            // Gives access to the token service, the token models, and server lookups used by
            // validation and by both list builders.
            get { return ((IWizard)Wizard).Handler; }
        }

        /// <summary>
        /// Вызывается при выводе на экран данной страницы.
        /// </summary>
        public override void OnActive()
        {
            // The description is refreshed on every activation because the wizard type in the
            // context may differ between visits.
            base.OnActive();

            // Обновление описания страницы
            //

            UpdatePageDescription();
            // Captured before the list is rebuilt, so returning to this page reselects the token
            // chosen earlier.
            m_SelectedTokenId = WizardContext.Token != null ? WizardContext.Token.GlobalId : null;

            // При первой активации - получаем диспетчер устройств.
            //

            if (_firstActivate)
            {
                // The extension is looked up only once. A null result makes every later refresh
                // use the background enumeration path.
                _onlineDeviceDispatcher = WizardHandler.ExtensionManager.GetExtension<IOnlineDeviceDispatcher>();
                if (_onlineDeviceDispatcher != null)
                {
                    // Removing the handler before adding it keeps at most one subscription of this
                    // page on the dispatcher.
                    _onlineDeviceDispatcher.StatusChanged -= new EventHandler(OnlineDeviceDispatcher_StatusChanged);
                    _onlineDeviceDispatcher.StatusChanged += new EventHandler(OnlineDeviceDispatcher_StatusChanged);
                }

                _firstActivate = false;
            }

            // Установка фокуса ввода
            //
            if (_lvTokens.Visible)
            {
                // The list is hidden while the wait panel is shown, so focus is set only when it
                // is visible.
                _lvTokens.Select(); _lvTokens.Focus();
            }
            

            // Перечисление ключевых носителей
            //
            ListTokensStart();
        }

        /// <summary>
        /// Проверяет валидность введённых данных. Если введённые данные ошибочны, возвращается <b>false</b>.
        /// </summary>
        /// <returns>Возвращает состояние "корректен" для введённых на странице данных.</returns>
        public override bool OnValidate() { return WizardContext.IsValid; }

        /// <summary>
        /// Sets the description text for each wizard type. Revoke, and any type not matched here,
        /// keeps the texts set earlier.
        /// </summary>
        private void UpdatePageDescription()
        {
            switch (WizardContext.TokenWizardType)
            {
                case TokenWizardType.Register:
                   labelDescription.Text = Messages.SelectTokenOnlinePage_EnterTokenToRegister;
                   lblTokenList.Text = Messages.SelectTokenOnlinePage_TokenList;
                   break;
                case TokenWizardType.Assign:
                   labelDescription.Text = Messages.SelectTokenOnlinePage_EnterTokenToAssign;
                   lblTokenList.Text = Messages.SelectTokenOnlinePage_TokenList;
                   break;
                case TokenWizardType.Publish:
                   labelDescription.Text = Messages.SelectTokenOnlinePage_EnterTokenToEnroll;
                   lblTokenList.Text = Messages.SelectTokenOnlinePage_TokenList;
                   break;
                case TokenWizardType.Change:
                   labelDescription.Text = Messages.SelectTokenOnlinePage_EnterTokenToChange;
                   lblTokenList.Text = Messages.SelectTokenOnlinePage_TokenList;
                   break;

                case TokenWizardType.Revoke:
                   break;

            }
        }

        /// <summary>
        /// Runs the checks in a fixed order, shows a warning, and returns false at the first
        /// failure: nothing selected, no applets, a biometric token in self-service Change mode,
        /// then the server-side state rule. The context is updated only when all checks pass.
        /// </summary>
        private bool ValidateImpl()
        {
            // The Token getter builds a new object on every read, so it is read once here and the
            // same instance is mutated and stored below.
            Token token = Token;
            IPhysicalToken physicalToken = PhysicalToken;
            
            // Если не введён токен, показываем сообщение об ошибке
            //

            if (token == null || physicalToken == null)
            {
                MessageBox.Show(this, Messages.SelectTokenOnlinePage_EmptyToken, Wizard.Text, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Если неверный токен, показываем сообщение об ошибке
            //

            if (token.Applets == null || physicalToken.Applets == null)
            {
                MessageBox.Show(this, Messages.SelectTokenOnlinePage_TokenHasNoApplets, Wizard.Text, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Дополнительная проверка прав: биометрия
            //

            if (!WizardHandler.IsAdminContext && WizardContext.TokenWizardType == TokenWizardType.Change)
            {
                // Outside the admin context, Change mode refuses tokens that carry a
                // biometric-authentication applet.
                if (IsBioToken(physicalToken))
                {
                    MessageBox.Show(this, Resources.E_WIZARD_TOKEN_DENY_ENROLL_BIO, Wizard.Text,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // Проверка состояния токена
            //
            var existToken = WizardHandler.GetTokenByGlobalId(token.TokenModelId, token.GlobalId);
            // A null stored record means the token is not registered yet. The state rule is then
            // skipped and the token is treated as new.
            string errorMessage;
            if (existToken != null
                && !TokenOperationRule.ValidateTokenState(WizardContext.TokenWizardType, existToken, WizardContext.UserId, out errorMessage))
            {
                // The rule's message may be a format template for the owning user's account name.
                // When the stored token has no user, the placeholder is left unfilled.
                if (errorMessage.Contains("{0}"))
                {
                    if (existToken.UserId != null)
                    {
                        var user = WizardHandler.GetUserById((int)existToken.UserId);
                        errorMessage = string.Format(errorMessage, user.AccountName);
                    }
                }
                MessageBox.Show(this, errorMessage, Wizard.Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (existToken == null)
            {
                // A token with no stored record starts from state 0.
                token.State = 0;
            }
            else
            {
                // Copies the stored identity and state into the freshly built token, so later
                // pages operate on the existing server record rather than a new one.
                token.State = existToken.State;
                token.BodyId = existToken.BodyId;
                token.SkziId = existToken.SkziId;
                token.SziId = existToken.SziId;
                token.Id = existToken.Id;
            }

            // Параметры в контекст работы с мастером
            //

            WizardContext.Token = token;
            // Written only on success. A failed check leaves the earlier context values in place.
            WizardContext.PhysicalToken = physicalToken;
            return true;
        }

        private bool IsBioToken(IPhysicalToken physicalToken)
        {
            // Requires Applets to be non-null. ValidateImpl checks this before calling. The result
            // is true if any applet has the BioAuth capability flag.
            return physicalToken.Applets.Any(a => a.Capabilities.HasFlag(Capability.BioAuth));
        }

        /// <summary>
        /// Вызывается при переходе к следующей странице.
        /// </summary>
        /// <param name="NextIndex">Индекс следующей страницы.</param>
        public override void OnNext(ref Int32 NextIndex)
        {
            // Проверяем введённые данные
            //
            
            try
            {
                // OnValidate returns this flag, so a failed check here keeps the wizard on this
                // page.
                WizardContext.IsValid = ValidateImpl();
                WizardContext.TokenModels = WizardHandler.TokenModels;
                // Reset on every Next so the pre-enroll data is treated as not loaded after a
                // token is chosen or changed.
                WizardContext.PreEnrollDataLoaded = false;

                // Если токен уже зарегистрирован, пропускаем страницу
                // дополнительных полей токена
                //
                var additionalFieldsPageIndex = Wizard.GetPageIndex(typeof (AdditionalTokenFieldsPage).Name);
                // Skips the additional-fields page for tokens whose state is already known, i.e.
                // registered ones. For example, if that page has index 3 and NextIndex is 3,
                // NextIndex becomes 4. A result of 0 or below means the page was not found or is
                // first, and nothing is skipped.
                if (additionalFieldsPageIndex > 0 && WizardContext.Token != null &&
                    WizardContext.Token.State != TokenStateMask.Unknown && NextIndex == additionalFieldsPageIndex)
                    NextIndex = NextIndex + 1;
            }
            catch (Exception ex)
            {
                // Any failure during validation or lookup is shown to the user and blocks
                // navigation instead of escaping the page.
                MessageBox.Show(this, ex.Message, Wizard.Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                WizardContext.IsValid = false;
            }
        }

        /// <summary>
        /// Возвращает выбранный ключевой носитель.
        /// Null, если токен не выбран.
        /// </summary>
        public IPhysicalToken PhysicalToken
        {
            get
            {
                // MultiSelect is off, so the count is 0 or 1. The Tag was set to the physical
                // token when the row was built.
                if (_lvTokens.SelectedItems.Count == 1)
                    return (IPhysicalToken)_lvTokens.SelectedItems[0].Tag;
                return null;
            }
        }

        /// <summary>
        /// Возвращает выбранный ключевой носитель.
        /// Null, если токен не выбран.
        /// </summary>
        public Token Token
        {
            get 
            {
                // Builds a new Token from the selected physical token and the current token models
                // on every read.
                if (_lvTokens.SelectedItems.Count == 1)
                    return new Token(PhysicalToken, WizardHandler.TokenModels);
                return null;
            }
        }

        /// <summary>
        /// Invoke targets this method so the caller's delegate runs on the UI thread.
        /// </summary>
        private void SyncImpl(SyncDelegate d)
        {
            d();
        }

        /// <summary>
        /// Runs the delegate on the UI thread. Invoke is synchronous, so a background caller waits
        /// until the delegate returns, and exceptions from the delegate surface in the caller.
        /// </summary>
        private void Sync(SyncDelegate d)
        {
            if (InvokeRequired)
                Invoke(new SyncImplDelegate(SyncImpl), new object[] { d });
            else
                SyncImpl(d);
        }

        private delegate void SyncDelegate();
        private delegate void SyncImplDelegate(SyncDelegate d);

        /// <summary>
        /// With a dispatcher, the list is rebuilt straight away from its current status. Otherwise,
        /// a background enumeration is started unless one is already running.
        /// </summary>
        private void ListTokensStart()
        {
            if (_onlineDeviceDispatcher != null)
            {
                RefreshListTokens();
            }
            else
            {
                _firstActivate = false;
                // Запуск перечисления через делегат
                // Система возьмет отдельный поток выполнения
                //
                if (m_ListTokensAsync == null)
                {
                    // A non-null delegate marks an enumeration in progress, so repeated clicks on
                    // the search image do not start a second one.
                    m_ListTokensAsync = this.ListTokensAsyncProc;
                    Exception error = null;
                    IPhysicalToken[] tokens = null;
                    // The ref arguments here are only placeholders. The real results come back
                    // from EndInvoke in OnListTokensComplete, which runs on a pool thread when
                    // ListTokensAsyncProc finishes.
                    m_ListTokensAsync.BeginInvoke(ref tokens, ref error, OnListTokensComplete, this);

                    // The animated progress image replaces the search image until the completion
                    // callback restores it.
                    pictureBoxProgress.Enabled = true;
                    pictureBoxProgress.Visible = true;
                    pictureBoxSearch.Enabled = false;
                    pictureBoxSearch.Visible = false;
                }
            }

        }

        /// <summary>
        /// The ref parameters carry the token array and any caught exception back through
        /// EndInvoke. The bool result reports success.
        /// </summary>
        private delegate bool AsyncMethodCaller(ref IPhysicalToken[] Tokens, ref Exception Error);
        AsyncMethodCaller m_ListTokensAsync;

        // Выполнение перечисления в отдельном потоке
        //
        private bool ListTokensAsyncProc(ref IPhysicalToken[] Tokens, ref Exception Error)
        {
            // Перечисление токенов
            //

            try
            {
                // Runs on a background thread. Exceptions are captured into Error rather than
                // thrown, so the completion callback can report them on the UI thread.
                Tokens = WizardHandler.TokenService.GetConnectedTokens(false);
                return true;
            }
            catch (Exception ex)
            {
                Error = ex;
                return false;
            }
        }

        // Вызывается после завершения выполения тредом ListTokens
        //
        private void OnListTokensComplete(IAsyncResult ar)
        {
            // Получаем объект для взаимодействия с потоком,
            // далее вызываем у пего метод EndInvoke, 
            //
            AsyncMethodCaller caller = (AsyncMethodCaller)((AsyncResult)ar).AsyncDelegate;

            try
            {
                // Вызов метода EndInvoke дает системе знать то,
                // что вызывающая сторана более не заинтересована в потоке,
                // и он будет переведен в состояние Stopped. Также
                // это приводит к вызову ресурсов нативного потока.
                Exception Error = null;
                IPhysicalToken[] Tokens = null;
                // Retrieves the ref outputs written by ListTokensAsyncProc. Result is false when
                // enumeration threw.
                Boolean Result = caller.EndInvoke(ref Tokens, ref Error, ar);

                // Control updates must happen on the UI thread, so the whole list rebuild runs
                // inside Sync.
                Sync(delegate()
                {
                    // The callback can arrive after the page has closed. In that case, nothing is
                    // updated.
                    if (IsDisposed) return;

                    // В панели диагностик от имени основного потока
                    // показать все перечисленные токены
                    //

                    pictureBoxProgress.Enabled = false;
                    pictureBoxProgress.Visible = false;
                    pictureBoxSearch.Enabled = true;
                    pictureBoxSearch.Visible = true;

                    try
                    {
                        _lvTokens.BeginUpdate();
                        _lvTokens.Items.Clear();
                        // On failure, the captured enumeration exception is shown and the list
                        // stays empty.
                        if (Result)
                        {
                            foreach (var token in Tokens)
                            {
                                // Tokens of unknown type, or whose model id matches no known model
                                // (compared case-insensitively), get no model and are left out of
                                // the list.
                                var tokenModel = WizardHandler.TokenModels.FirstOrDefault(m => token.TokenType != TokenType.Unknown && m.GlobalId.Equals(token.ModelId, StringComparison.InvariantCultureIgnoreCase));
                                if (tokenModel != null)
                                {
                                    MelmeLin.Admin.Interfaces.Entities.Token savedToken = null;
                                    try
                                    {
                                        // A permission-denied fault for this lookup is reported
                                        // and only this token is skipped. Any other fault is
                                        // rethrown, ends the rebuild, and is shown by the outer
                                        // catch.
                                        savedToken = WizardHandler.GetTokenByGlobalId(tokenModel.Id, token.TokenId);
                                    }
                                    catch (FaultException<SYRERIX.Common.Net35Extensions.ServiceExceptionDetail> fex)
                                    {
                                        if (fex.Detail.ID == EAPException.E_EAP_AUTHORIZATION_MANAGER_CONTAINER_PERMISSION_ERROR)
                                        {
                                            ErrorMessageBox2.Show(this,
                                                       new Exception(
                                                           string.Format(Messages.WIZ_TOKEN_GET_SECURITY_ERROR,
                                                                         token.TokenId), fex),
                                                           Messages.WIZ_TOKEN_ENUM_ERROR, Wizard.Text,
                                                           MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            continue;
                                        }
                                        throw;
                                    }
                                    // Tokens without a stored record show as Unknown.
                                    var state = (TokenStateMask)(savedToken != null ? savedToken.State : TokenStateMask.Unknown);
                                    ListViewItem item = new ListViewItem();
                                    item.Text = token.ModelName;
                                    item.UseItemStyleForSubItems = true;
                                    item.Tag = token;
                                    if (!string.IsNullOrEmpty(m_SelectedTokenId) &&
                                        string.Equals(m_SelectedTokenId, token.TokenId, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        item.Selected = true;
                                    }

                                    // Выделяем токен если его нельзя использовать в выбранном режиме мастера.
                                    //
                                    if (HighlightTokenStates)
                                    {
                                        // The three checks set the same color, so meeting any one
                                        // is enough. The stored state is not allowed for this
                                        // wizard mode, the token is already stored while the mode
                                        // is Register, or the token is connected online and
                                        // assigned to a different user than the context's.
                                        if (savedToken != null)
                                        {
                                            if (!WizardContext.ValidTokenStates.Contains(savedToken.State))
                                                item.BackColor = Color.DarkSalmon;
                                        }

                                        if (savedToken != null)
                                        {
                                            if (WizardContext.TokenWizardType == TokenWizardType.Register)
                                                item.BackColor = Color.DarkSalmon;
                                        }
                                       
                                        // Если токен используется сотрудником, которому он не принадлежит
                                        if (savedToken != null && savedToken.ConnectedOnline)
                                        {
                                            if (savedToken.UserId != null)
                                            {
                                                if (savedToken.UserId != WizardContext.UserId)
                                                    item.BackColor = Color.DarkSalmon;
                                            }
                                        }
                                    }

                                    // Sub-items follow the column order: token id, then labels,
                                    // then state. The model name is the item text.
                                    ListViewItem.ListViewSubItem c1 = new ListViewItem.ListViewSubItem();
                                    c1.Text = token.TokenId;
                                    item.SubItems.Add(c1);

                                    ListViewItem.ListViewSubItem c2 = new ListViewItem.ListViewSubItem();
                                    // Applet labels are joined with commas, for example "PKI,OTP".
                                    // When the token reports no applets, the reader name is shown
                                    // instead.
                                    c2.Text = token.Applets != null
                                        ? string.Join(",",
                                                      token.Applets.Select(a => a.Label).ToArray())
                                        : token.ReaderName;
                                    item.SubItems.Add(c2);

                                    var c3 = new ListViewItem.ListViewSubItem {Text = LocalizedEnumConverter.ConvertToString(state)};
                                    item.SubItems.Add(c3);

                                    _lvTokens.Items.Add(item);
                                }
                            }
                        }
                        else
                            ErrorMessageBox2.Show(this, Error, Messages.WIZ_TOKEN_ENUM_ERROR, Wizard.Text, 
                                                 MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        // Runs even when the rebuild throws, so the list is never left in update
                        // mode.
                        _lvTokens.EndUpdate();
                        _lvTokens.Select(); _lvTokens.Focus();
                    }
                });
                // Cleared after the first rebuild so later manual refreshes keep the user's own
                // selection rather than reselecting the old token.
                m_SelectedTokenId = null;
            }
            catch (Exception e)
            {
                // Reports EndInvoke failures and rethrown faults on the UI thread, unless the page
                // is already disposed.
                Sync(delegate()
                    {
                        if (IsDisposed)
                            return;

                        ErrorMessageBox2.Show(this, e, Messages.WIZ_TOKEN_ENUM_ERROR, Wizard.Text, 
                                               MessageBoxButtons.OK, MessageBoxIcon.Error);
                    });
            }

            // Cleared last, even after an error, so the next search click can start a new
            // enumeration.
            m_ListTokensAsync = null;
        }

        /// <summary>
        /// Marshals to the UI thread when called from another thread. Invoke blocks until the
        /// update is done.
        /// </summary>
        private void UpdateOnlineDeviceUIControls(
            string caption,
            string description,
            bool inProgress,
            bool isError
            )
        {
            if (InvokeRequired)
                Invoke(new Action(() =>
                                      {
                                          UpdateOnlineDeviceUIControlsUIThread(caption, description,
                                                                               inProgress, isError);
                                      }));
            else
            {
                UpdateOnlineDeviceUIControlsUIThread(caption, description, inProgress, isError);
            }
        }

        /// <summary>
        /// Clears the list and switches between it and the wait panel. inProgress=true shows the
        /// spinner and the wait panel in progress mode. isError=true shows the wait panel in error
        /// mode. Both false hide the panel and show the list.
        /// </summary>
        private void UpdateOnlineDeviceUIControlsUIThread(string caption, string description,
                                                          bool inProgress, bool isError)
        {
            _lvTokens.Items.Clear();
            pictureBoxProgress.Visible = inProgress;
            pictureBoxSearch.Visible = !inProgress;
            // Mode is Error whenever not in progress, but the panel is visible only if inProgress
            // or isError is set.
            waitUIControl3.Mode = inProgress ? WaitUIControlMode.InProgress : WaitUIControlMode.Error;
            waitUIControl3.Caption = caption;
            waitUIControl3.Description = description;
            tlpWait.Visible = inProgress || isError;
            _lvTokens.Visible = !(inProgress || isError);
        }

        /// <summary>
        /// Must run on the UI thread. It is called directly from activation and clicks, and through
        /// Sync from dispatcher events. The current dispatcher status decides what is shown.
        /// </summary>
        private void RefreshListTokens()
        {
            if (IsDisposed) return;

            try
            {
                var result = _onlineDeviceDispatcher.GetStatus();
                // Any state other than Refreshing or Error shows the empty list. It is refilled
                // below only when the state is Idle.
                switch (result.State)
                {
                    case OnlineDeviceDispatcherState.Refreshing:
                        UpdateOnlineDeviceUIControls(
                            Common.UI.Localization.Messages.SelectTokenOnlinePage_GettingTokens_Caption,
                            Common.UI.Localization.Messages.SelectTokenOnlinePage_GettingTokens_Description,
                            true, false
                            );
                        break;
                    case OnlineDeviceDispatcherState.Error:
                        UpdateOnlineDeviceUIControls(
                            Common.UI.Localization.Messages.SelectTokenOnlinePage_GettingTokens_Error,
                            result.Error.Message,
                            false, true
                            );
                        ErrorMessageBox2.Show(this, result.Error, Messages.WIZ_TOKEN_ENUM_ERROR, Wizard.Text,
                                              MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    default:
                        UpdateOnlineDeviceUIControls("", "", false, false);
                        break;
                }

                // Rows are added only when the dispatcher is idle, because the list was cleared
                // above for every state.
                if (result.State == OnlineDeviceDispatcherState.Idle)
                {
                    _lvTokens.BeginUpdate();
                    foreach (PhysicalTokenWrapper token in _onlineDeviceDispatcher.GetTokens())
                    {
                        // The dispatcher's wrapper already carries the stored record, so no
                        // per-token server lookup is made here, unlike in the background path.
                        var existToken = token.Token;
                        var state = (TokenStateMask)(existToken != null ? existToken.State : TokenStateMask.Unknown);
                        ListViewItem item = new ListViewItem();
                        item.Text = token.ModelName;
                        item.UseItemStyleForSubItems = true;
                        // The Tag holds the physical token that the PhysicalToken getter reads
                        // back.
                        item.Tag = token.PhysicalToken;
                        // m_SelectedTokenId is not cleared on this path, so every dispatcher
                        // refresh reselects the token captured at activation.
                        if (!string.IsNullOrEmpty(m_SelectedTokenId) &&
                            string.Equals(m_SelectedTokenId, token.PhysicalToken.TokenId,
                                          StringComparison.InvariantCultureIgnoreCase))
                            item.Selected = true;

                        // Выделяем токен если его нельзя использовать в выбранном режиме мастера.
                        //
                        if (HighlightTokenStates)
                        {
                            // Same three tinting rules as the background path: a disallowed stored
                            // state, an already-stored token in Register mode, or a token online
                            // under another user.
                            if (existToken != null)
                            {
                                if (!WizardContext.ValidTokenStates.Contains(existToken.State))
                                    item.BackColor = Color.DarkSalmon;
                            }

                            if (existToken != null)
                            {
                                if (WizardContext.TokenWizardType == TokenWizardType.Register)
                                    item.BackColor = Color.DarkSalmon;
                            }

                            // Если токен используется сотрудником, которому он не принадлежит
                            if (existToken != null && existToken.ConnectedOnline)
                            {
                                if (existToken.UserId != null)
                                {
                                    if (existToken.UserId != WizardContext.UserId)
                                        item.BackColor = Color.DarkSalmon;
                                }
                            }     
                        }
                        // Columns match the background path: id, applet labels or reader name,
                        // then localized state.
                        ListViewItem.ListViewSubItem c1 = new ListViewItem.ListViewSubItem();
                        c1.Text = token.PhysicalToken.TokenId;
                        item.SubItems.Add(c1);

                        ListViewItem.ListViewSubItem c2 = new ListViewItem.ListViewSubItem();
                        c2.Text = token.PhysicalToken.Applets != null
                                      ? string.Join(",",
                                                    token.PhysicalToken.Applets.Select(a => a.Label).ToArray())
                                      : token.PhysicalToken.ReaderName;
                        item.SubItems.Add(c2);

                        var c3 = new ListViewItem.ListViewSubItem {Text = LocalizedEnumConverter.ConvertToString(state)};
                        item.SubItems.Add(c3);

                        _lvTokens.Items.Add(item);
                    }
                }
            }
            finally
            {
                // Ends the list update and refocuses the list in every state, including after an
                // exception from the dispatcher.
                _lvTokens.EndUpdate();
                _lvTokens.Select();
                _lvTokens.Focus();
            }
        }

        /// <summary>
        /// The search image either asks the dispatcher to refresh or starts a background
        /// enumeration, which is ignored if one is already running.
        /// </summary>
        private void pictureBoxSearch_Click(object sender, EventArgs e)
        {
            if(_onlineDeviceDispatcher!=null)
            {
                _onlineDeviceDispatcher.Refresh();
            }
            else ListTokensStart();
        }

        /// <summary>
        /// Выполняет логику высвобождения неуправляемых ресурсов, используемых классом <see cref="T:System.ComponentModel.Component" /> и при необходимости освобождает управляемые ресурсы.
        /// </summary>
        /// <param name="disposing">Значение true, чтобы освободить управляемые и неуправляемые ресурсы; значение false, чтобы освободить только неуправляемые ресурсы.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components container is disposed here. Child controls are released
            // by the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private IContainer components;

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SelectTokenOnlinePage));
            this.lblTokenList = new Label();
            this._lvTokens = new ListView();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader8 = new ColumnHeader();
            this.pictureBoxSearch = new PictureBox();
            this.pictureBoxProgress = new PictureBox();
            this.tlpWait = new TableLayoutPanel();
            this.panelContainer = new System.Windows.Forms.Panel();
            this.waitUIControl3 = new MelmeLin.Common.UI.HeavyTaskExecutors.WaitUIControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProgress)).BeginInit();
            this.tlpWait.SuspendLayout();
            this.panelContainer.SuspendLayout();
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
            // pictureBoxImage
            // 
            resources.ApplyResources(this.pictureBoxImage, "pictureBoxImage");
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this._lvTokens);
            this.panelPlaceholder.Controls.Add(this.panelContainer);
            this.panelPlaceholder.Controls.Add(this.pictureBoxSearch);
            this.panelPlaceholder.Controls.Add(this.pictureBoxProgress);
            this.panelPlaceholder.Controls.Add(this.lblTokenList);
            resources.ApplyResources(this.panelPlaceholder, "panelPlaceholder");
            // 
            // lblTokenList
            // 
            resources.ApplyResources(this.lblTokenList, "lblTokenList");
            this.lblTokenList.Name = "lblTokenList";
            // 
            // _lvTokens
            // 
            this._lvTokens.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader8});
            this._lvTokens.FullRowSelect = true;
            resources.ApplyResources(this._lvTokens, "_lvTokens");
            this._lvTokens.MultiSelect = false;
            this._lvTokens.Name = "_lvTokens";
            this._lvTokens.ShowItemToolTips = true;
            this._lvTokens.UseCompatibleStateImageBehavior = false;
            this._lvTokens.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = Common.UI.Localization.Messages.Common_ModelName;
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = Common.UI.Localization.Messages.Common_TokenId;
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = Common.UI.Localization.Messages.Common_Label;
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader8
            // 
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            // 
            // pictureBoxSearch
            // 
            this.pictureBoxSearch.Cursor = Cursors.Hand;
            this.pictureBoxSearch.Image = MelmeLin.Common.UI.Localization.Resources.indicator_arrows_static;
            resources.ApplyResources(this.pictureBoxSearch, "pictureBoxSearch");
            this.pictureBoxSearch.Name = "pictureBoxSearch";
            this.pictureBoxSearch.TabStop = false;
            this.pictureBoxSearch.Click += new System.EventHandler(this.pictureBoxSearch_Click);
            // 
            // pictureBoxProgress
            // 
            this.pictureBoxProgress.Cursor = Cursors.Default;
            this.pictureBoxProgress.Image = MelmeLin.Common.UI.Localization.Resources.indicator_arrows;
            resources.ApplyResources(this.pictureBoxProgress, "pictureBoxProgress");
            this.pictureBoxProgress.Name = "pictureBoxProgress";
            this.pictureBoxProgress.TabStop = false;
            // 
            // tlpWait
            // 
            this.tlpWait.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.tlpWait, "tlpWait");
            this.tlpWait.Controls.Add(this.waitUIControl3, 1, 1);
            this.tlpWait.Name = "tlpWait";
            // 
            // panelContainer
            // 
            this.panelContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelContainer.Controls.Add(this.tlpWait);
            resources.ApplyResources(this.panelContainer, "panelContainer");
            this.panelContainer.Name = "panelContainer";
            // 
            // waitUIControl3
            // 
            resources.ApplyResources(this.waitUIControl3, "waitUIControl3");
            this.waitUIControl3.BackColor = System.Drawing.SystemColors.Window;
            this.waitUIControl3.Caption = "Обновление подключенных ключевых носителей";
            this.waitUIControl3.Description = "Пожалуйста подождите...";
            this.waitUIControl3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.waitUIControl3.Mode = MelmeLin.Common.UI.HeavyTaskExecutors.WaitUIControlMode.InProgress;
            this.waitUIControl3.Name = "waitUIControl3";
            // 
            // SelectTokenOnlinePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SelectTokenOnlinePage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProgress)).EndInit();
            this.tlpWait.ResumeLayout(false);
            this.tlpWait.PerformLayout();
            this.panelContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Heading text for the list. It is reset from localized messages in the constructor and in
        /// UpdatePageDescription.
        /// </summary>
        private Label lblTokenList;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader8;
        /// <summary>
        /// Clickable refresh image. It is hidden and disabled while an enumeration or dispatcher
        /// refresh is in progress.
        /// </summary>
        private PictureBox pictureBoxSearch;
        /// <summary>
        /// Animated indicator shown in place of the search image while tokens are being enumerated.
        /// </summary>
        private PictureBox pictureBoxProgress;
        /// <summary>
        /// Rows carry the model name as text, then id, labels and state sub-items, with the
        /// IPhysicalToken in Tag. It is hidden while the wait panel is shown.
        /// </summary>
        protected ListView _lvTokens;
        /// <summary>
        /// Bordered container for the wait layout panel.
        /// </summary>
        private System.Windows.Forms.Panel panelContainer;
        /// <summary>
        /// Shown instead of the token list while the dispatcher is refreshing or has reported an
        /// error.
        /// </summary>
        private TableLayoutPanel tlpWait;
        /// <summary>
        /// Displays the dispatcher's progress or error caption and description. Its mode is
        /// switched by UpdateOnlineDeviceUIControlsUIThread.
        /// </summary>
        private WaitUIControl waitUIControl3;
    }
}
