using System;
using System.ComponentModel;
using System.Linq;

using SYRERIX.WizardFramework;

using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using Messages = MelmeLin.Common.UI.Localization.Messages;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Страница выбора режима регистрации нового устройства с автоматическим его определением.
    /// <example>
    /// protected override void LoadPages()
    /// {
    ///     AppletDataService appletService = null;
    ///     TokenTypeDataService tokenTypeService = null;
    ///     IStorageConfigDataProvider configService = null;
    ///     // Code for creating data services
    ///     
    ///     WizardContext.TokenWizardType = TokenWizardType.AddNew;
    ///     
    ///     this.WelcomePage = new TokenWelcomePage();
    ///     SelectAppletPage selectAppletPage = new SelectAppletPage(appletService, tokenTypeService, configService);
    ///     selectAppletPage.SupportApplets = true;
    ///     DefinePinPage definePinPage = new DefinePinPage();
    ///     AdditionalTokenFieldsPage additionalTokenFieldsPage = new AdditionalTokenFieldsPage();
    ///     
    ///     Pages.Add(selectAppletPage);
    ///     Pages.Add(definePinPage);
    ///     Pages.Add(additionalTokenFieldsPage);
    /// }
    /// 
    /// public override void OnFinish()
    /// {
    ///     ValidateContext();
    ///     string partName = new Regex(@"\d+").Replace(WizardContext.PartName, string.Empty);
    ///     if (string.Equals(WizardContext.ModelName, partName))
    ///         WizardContext.PartName = string.Empty;
    ///     
    ///     if (string.IsNullOrEmpty(WizardContext.GlobalId))
    ///         WizardHandler.AddTokenExt(WizardContext.TokenWizardType, WizardContext.ModelName, WizardContext.PartName, WizardContext.FullSerialNumber, null, null, WizardContext.Pin, this.WizardContext.Applet, (Token token) => WizardContext.Token = token);
    ///     else
    ///         WizardHandler.AddTokenExt(WizardContext.TokenWizardType, WizardContext.ModelName, WizardContext.PartName, WizardContext.FullSerialNumber, null, null, null, this.WizardContext.Applet, (Token token) => WizardContext.Token = token);
    /// }
    /// 
    /// protected override void DisposeData()
    /// {
    ///     // Code for dispose data services
    /// }
    /// </example>
    /// </summary>
    public class TokenAutoSelectWelcomePage : WelcomePage
    {
        #region Конструкторы

        /// <summary>
        /// Конструирует страницу выбора режима регистрации нового устройства с автоматическим его определением.
        /// </summary>
        public TokenAutoSelectWelcomePage()
        {
            // Инициализация возможностей визарда.
            InitializeComponent();
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Контекст визарда.
        /// </summary>
        public TokenWizardContext WizardContext
        {
            // Reads the context from the hosting wizard on each access; the page must already be
            // added to a wizard implementing IWizard, or the cast fails.
            get { return ((IWizard)Wizard).TokenWizardContext; }
        }

        /// <summary>
        /// Обработчик, выполняющий операции с объектами доступа к данным в визарде.
        /// </summary>
        private IWizardHandler WizardHandler
        {
            // Handler comes from the same hosting wizard and is used for every lookup and for
            // building tokens from the known models.
            get { return ((IWizard)Wizard).Handler; }
        }
        #endregion

        #region Переопределенные методы

        /// <summary>
        /// Выполняется при активации страницы.
        /// </summary>
        public override void OnActive()
        {
            // Вызвать метод базового класса.
            base.OnActive();

            // Titles come from wizard metadata on every activation, so the same page shows
            // different text for each wizard type.
            labelWelcome.Text = ((IWizard)Wizard).Metadata.WelcomeTitle;
            labelAbout.Text = ((IWizard)Wizard).Metadata.WelcomeDescription;
        }

        /// <summary>
        /// Выполняется при нажатии на кнопку "Далее".
        /// </summary>
        /// <param name="NextIndex">Индекс следующей после текущей страницы визарда.</param>
        public override void OnNext(ref int NextIndex)
        {
            // With no context, or when no token was preselected, the page leaves NextIndex
            // unchanged and the wizard follows its default order.
            if (WizardContext != null)
            {
                if (WizardContext.TokenAlreadySelected)
                {
                    // Every failure below is stored in the context and routed to the finish page
                    // instead of propagating out of OnNext.
                    try
                    {
                        Token newToken = WizardContext.Token;
                        IPhysicalToken physicalToken = WizardContext.PhysicalToken;
                        // Проверить, был ли выбран ключевой носитель.
                        if (physicalToken == null)
                            throw new Exception(Messages.SelectTokenOnlinePage_EmptyToken);

                        // Создать новый экземпляр объекта ключевого носителя.
                        if (newToken == null)
                        {
                            // A token not yet in the context is built from the connected device
                            // and marked with state None, which means unregistered.
                            newToken = new Token(physicalToken, WizardHandler.TokenModels);
                            newToken.State = TokenStateMask.Unknown;
                        }
                        else
                        {
                            // Проверить, зарегистрирован ли ключевой носитель в Менеджере Администратора.
                            Token foundToken = WizardHandler.GetTokenByGlobalId(newToken.TokenModelId, newToken.GlobalId);
                            // Проверить, выбран ли ключевой носитель в состоянии, допустимом для данного сценария.
                            if (foundToken != null)
                            {
                                // A registered token must be in one of the states the current
                                // scenario allows; the message names the state found.
                                if (!WizardContext.ValidTokenStates.Contains(foundToken.State))
                                    throw new Exception(string.Format(Messages.TokenAutoSelectWelcomePage_InvalidTokenState, LocalizedEnumConverter.ConvertToString(foundToken.State)));
                                // In the AddNew scenario any registered token is rejected, even
                                // one whose state passed the previous check.
                                if (WizardContext.TokenWizardType == TokenWizardType.AddNew && foundToken != null)
                                {
                                    throw new Exception(Messages.TokenAutoSelectWelcomePage_TokenIsRegistered);
                                }
                                // Проверить, закреплен ли ключевой носитель за пользователем.
                                if (foundToken != null && foundToken.UserId.HasValue && foundToken.UserId.Value != WizardContext.UserId)
                                {
                                    // Вывести сообщение об ошибке.
                                    User user = WizardHandler.GetUserById(foundToken.UserId.Value);
                                    // A token owned by a different user is rejected with that
                                    // user's account name; a token with no owner passes.
                                    throw new Exception(string.Format(Messages.TokenAutoSelectWelcomePage_TokenIsAssigned, user.AccountName));
                                }
                            }

                            // For a registered token the stored record is reused, but its applets
                            // are rebuilt from the physical device so they reflect what is
                            // actually on it.
                            if (foundToken != null)
                            {
                                newToken = foundToken;
                                newToken.Applets = new Token(physicalToken, WizardHandler.TokenModels).Applets;
                            }
                            else
                            {
                                // An unknown token is treated as new, with state None, just like
                                // the case with no token in the context.
                                newToken = new Token(physicalToken, WizardHandler.TokenModels);
                                newToken.State = TokenStateMask.Unknown;
                            }
                        }
                        // A token without applets cannot be enrolled, so it is rejected whatever
                        // route it came by.
                        if (newToken.Applets == null)
                            throw new Exception(Messages.TokenAutoSelectWelcomePage_NoAppletsOnSelectedToken);
                        WizardContext.Token = newToken;
                        // Reset so later pages reload pre-enrollment data for the token just
                        // chosen.
                        WizardContext.PreEnrollDataLoaded = false;
                        if (WizardContext.TokenWizardType == TokenWizardType.Sync)
                            NextIndex = Wizard.GetPageIndex(typeof(OperationConfirmPage).Name);
                        else
                        {
                            int nextPageIndex = Wizard.GetPageIndex(typeof(AdditionalTokenFieldsPage).Name);
                            // A new token (state None) goes to the additional fields page when
                            // that page exists; otherwise, or for registered tokens, to the
                            // pre-enrollment page. A missing page gives index -1 from GetPageIndex
                            // and is skipped.
                            NextIndex = nextPageIndex >= 0 && WizardContext.Token != null && WizardContext.Token.State == TokenStateMask.Unknown ? nextPageIndex : Wizard.GetPageIndex(typeof(PrepareEnrollPageEx).Name);
                        }
                    }
                    catch (Exception ex)
                    {
                        WizardContext.Exception = ex;
                        // The finish page shows the stored exception.
                        NextIndex = Wizard.GetPageIndex(typeof(OperationFinishPage).Name);
                    }
                }
            }
        }
        #endregion

        #region Методы

        // Выполняет определенные задачи приложения, связанные со освобождением, высвобождением или сбросом неуправляемых ресурсов.
        protected override void Dispose(bool disposing)
        {
            // Designer containers are released only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        private IContainer components;

        // Инициализирует возможности визарда.
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TokenAutoSelectWelcomePage));
            this.SuspendLayout();
            // 
            // TokenAutoSelectWelcomePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TokenAutoSelectWelcomePage";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
