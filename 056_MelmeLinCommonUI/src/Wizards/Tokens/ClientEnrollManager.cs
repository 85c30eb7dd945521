/*
 * Runs client-side token enrollment for a wizard, keeping all shared state in one
 * TokenWizardContext that the constructors build or receive. For each applet it picks an
 * enrollment parameter type, probes admin sessions and PIN lock state, and asks for init
 * parameters. ProcessEnroll then exchanges command batches with the server through the wizard
 * handler, sending each command to a handler chosen by its runtime type. After the server ends the
 * exchange it runs optional extensions and post-enroll steps. Failures are stored in the context's
 * Exception, and PublishEnrollErrorImpl reports them as an admin event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using Localization = MelmeLin.Common.UI.Localization;
using MelmeLin.Admin.Interfaces.UserInput;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Actions.CommandHandlers;
using MelmeLin.Common.UI.UserInput;
using SYRERIX.Common;
using SYRERIX.Common.UI;
using log4net;
using SYRERIX.Common.Net35Extensions;
using MelmeLin.CryptoCore.Model;
using AuthenticatorStatus = MelmeLin.CryptoCore.Model.AuthenticatorStatus;


namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public partial class ClientEnrollManager : ClientEnrollManagerBase
    {
        /// <summary>
        /// Set by the constructors; when true, ProcessEnroll runs ExecuteEnrollExtensionImpl after
        /// a successful enroll and before the post-enroll steps.
        /// </summary>
        private bool m_ExecuteEnrollExtensions;

        private readonly ILog Logger = LogManager.GetLogger(typeof(ClientEnrollManager).Name);

        /// <summary>
        /// Uses the caller's context as given. The printing helper comes from the handler and may
        /// be null, in which case ProcessEnrollImpl registers no handler for
        /// PrintEnrollDocumentCommand.
        /// </summary>
        public ClientEnrollManager(IWizardHandler handler, TokenWizardContext tokenWizardContext, bool executeEnrollExtensions, IWin32Window parentForm)
        {
            m_WizardHandler = handler;
            _printingHelper = handler.PrintingHelper;
            m_WizardContext = tokenWizardContext;
            m_ExecuteEnrollExtensions = executeEnrollExtensions;
            m_ParentForm = parentForm;
        }

        /// <summary>
        /// Builds a new Publish context for the given user with the token marked as already
        /// selected, pairing the server token record with the physical token and taking token
        /// models from the handler.
        /// </summary>
        public ClientEnrollManager(IWizardHandler handler, int userId, Admin.Interfaces.Entities.Token serverToken, IPhysicalToken physicalToken, bool executeEnrollExtensions, IWin32Window parentForm)
        {
            m_WizardHandler = handler;
            m_WizardContext = new TokenWizardContext
            {
                UserId = userId,
                TokenWizardType = TokenWizardType.Publish,
                TokenModels = handler.TokenModels,
                TokenAlreadySelected = true,
                Token = serverToken,
                PhysicalToken = physicalToken
            };
            _printingHelper = handler.PrintingHelper;
            m_ParentForm = parentForm;
            m_ExecuteEnrollExtensions = executeEnrollExtensions;
        }

        /// <summary>
        /// Returns a localized message from two profile values and the caller's printing right. On
        /// the last page it only says print or no print: flag true, template 5, no rights gives
        /// NoPrint. On other pages the profile check comes before the rights check: flag true with
        /// template 0 gives PrintNotRequired, and flag true with template 3 and no rights gives
        /// PrintNoRights.
        /// </summary>
        public static string GetPrintingInfoMessage(Profile enrollProfile, string printFlagName, string printTemplateIdName, bool bAccessToPrinting, bool isLastPage)
        {
            // В последнем шаге показывать надо только отключающим перепечатку. Причем надо будет показывать сразу.
            // А для информирования необходимо сохранить возможность распечатки.
            var printFlag = enrollProfile.GetProfileValue<bool>(printFlagName);
            var printTemplateId = enrollProfile.GetProfileValue<int>(printTemplateIdName);
            if (isLastPage)
            {
                if (!printFlag || printTemplateId <= 0 || !bAccessToPrinting)
                    return Localization.Messages.ClientEnrollManager_NoPrint;
                else
                    return Localization.Messages.ClientEnrollManager_YesPrint;
            }
            else
            {
                if (!printFlag || printTemplateId <= 0)
                    return Localization.Messages.ClientEnrollManager_PrintNotRequired;
                if (!bAccessToPrinting)
                    return Localization.Messages.ClientEnrollManager_PrintNoRights;
                return Localization.Messages.ClientEnrollManager_PrintRequired;
            }
        }

        /// <summary>
        /// Maps wizard type, init type, auth factor, admin context and the ChangeLabel and
        /// ChangeUsage flags to a SetAppletEnrollParamType. Example: Publish, Format, admin
        /// context, no admin-session exception, a factor other than ComplexMOC, ChangeUsage true
        /// gives InitAndCreateNoAdmin. Wizard types other than Publish and Change, and init types
        /// other than the three tested, fall through to CreateNoAdmin.
        /// </summary>
        private SetAppletEnrollParamType GetEnrollParamType(EnrollWizardAppletParams enrollParam)
        {
            try
            {
                if (WizardContext.TokenWizardType == TokenWizardType.Publish || WizardContext.TokenWizardType == TokenWizardType.Change)
                {
                    if (enrollParam.InitType == TokenInitializationType.Format)
                    {
                        if (enrollParam.AuthType == AuthFactorType.Unknown)
                            throw new Exception("Not supported auth type.");
                        // OpenAdminSessionException is set per applet by CheckAdminSession. When
                        // it is set, or the factor is ComplexMOC, only ChangeLabel decides between
                        // InitAndCreate and Create, and ChangeUsage is not consulted.
                        if (WizardHandler.IsAdminContext)
                        {
                            // Исключение при открытии сессии администратора (остальные исключения -- наверное, ошибки ввода PIN)
                            if (enrollParam.OpenAdminSessionException != null)
                                return enrollParam.ChangeLabel ? SetAppletEnrollParamType.InitAndCreate : SetAppletEnrollParamType.Create;
                            // при старте ИТ.ЗАМОК, происходит доинициализация приложения
                            // поэтому, соответсвующий параметр должен иметь значение InitAndCreateNoAdmin
                            if (enrollParam.AuthType == AuthFactorType.ComplexMOC)
                                return enrollParam.ChangeLabel ? SetAppletEnrollParamType.InitAndCreate : SetAppletEnrollParamType.Create;
                            return enrollParam.ChangeLabel || enrollParam.ChangeUsage ? SetAppletEnrollParamType.InitAndCreateNoAdmin : SetAppletEnrollParamType.CreateNoAdmin;
                        }
                        return enrollParam.ChangeLabel || enrollParam.ChangeUsage ? SetAppletEnrollParamType.InitAndCreate : SetAppletEnrollParamType.Create;
                    }
                    // CreateOnly always yields Create, whatever the label and usage flags.
                    if (enrollParam.InitType == TokenInitializationType.CreateOnly)
                        return SetAppletEnrollParamType.Create;
                    if (enrollParam.InitType == TokenInitializationType.Init)
                        return enrollParam.ChangeLabel || enrollParam.ChangeUsage ? SetAppletEnrollParamType.InitAndCreate : SetAppletEnrollParamType.Create;
                }
                return SetAppletEnrollParamType.CreateNoAdmin;
            }
            catch (Exception ex)
            {
                // The failure is recorded on the context and marks it invalid before being
                // rethrown, so the caller still sees the exception.
                m_WizardContext.Exception = ex;
                m_WizardContext.IsValid = false;
                throw;
            }
        }

        /// <summary>
        /// Returns true or throws; it never returns false. The token-level parameter request runs
        /// once, after every applet has been visited.
        /// </summary>
        public bool ApplyEnrollParams()
        {
            try
            {
                // Устанавливаем значения параметров приложений
                foreach (var a in WizardContext.EnrollAppletParams)
                {
                    // In admin context the label and usage flags are forced on before the type
                    // filter below, so applets that are skipped still carry them.
                    if (m_WizardHandler.IsAdminContext)
                    {
                        a.ChangeLabel = true;
                        a.ChangeUsage = true;
                    }
                    // Applets whose type is Create or None need no initialization, so no init
                    // parameters are requested for them.
                    if (a.EnrollParamType == SetAppletEnrollParamType.Create || a.EnrollParamType == SetAppletEnrollParamType.None)
                        continue;
                    OnRequestAppletInitParams(a);
                }
                OnRequestTokenInitParams(WizardContext);
                return true;
            }
            catch (Exception ex)
            {
                m_WizardContext.Exception = ex;
                m_WizardContext.IsValid = false;
                throw;
            }
        }

        /// <summary>
        /// Order is fixed: enroll, optional extensions, post-enroll. A false result from either
        /// Impl step publishes the error event from the exception that step stored on the context,
        /// and returns false.
        /// </summary>
        public bool ProcessEnroll()
        {
            if (ProcessEnrollImpl())
            {
                Logger.Debug("Process enroll returned true.");
                if (this.m_ExecuteEnrollExtensions)
                    ExecuteEnrollExtensionImpl();
                if (ProcessPostEnrollImpl())
                {
                    Logger.Debug("Process post enroll returned true.");
                    return true;
                }
                Logger.Debug("Process post enroll returned false.");
                PublishEnrollErrorImpl();
                return false;
            }
            Logger.Debug("Process enroll returned false.");
            PublishEnrollErrorImpl();
            return false;
        }

        /// <summary>
        /// Works in two phases. In admin context it tries an admin session on each Format applet
        /// and stores any failure instead of throwing. Then, when any applet is Format, it checks
        /// the lock state of every applet, deciding whether and how the user PIN can be unlocked,
        /// or throwing when it cannot.
        /// </summary>
        private void CheckAdminSession()
        {
            var enrollAppletParams = m_WizardContext.EnrollAppletParams;
            var existsInitAndCreate = enrollAppletParams.Any(a => a.InitType == TokenInitializationType.Format);

            // АРМ администратора: сначала пытаемся открыть сессию с помощью СА, а если нет сертификата, то PIN
            if (m_WizardHandler.IsAdminContext && existsInitAndCreate)
            {
                // если какие-то апплеты требуют инициализации, то делаем это всегда от имени администратора
                OnSetAction(Localization.Messages.ClientEnrollManager_CheckAdminSession);

                // Each applet's failure is logged and kept on that applet, and the loop goes on. A
                // success clears any exception left from an earlier attempt.
                foreach (var enrollParam in enrollAppletParams.Where(a => a.InitType == TokenInitializationType.Format))
                {
                    try
                    {
                        OpenAdminSessionCR(enrollParam);
                        enrollParam.OpenAdminSessionException = null;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(@"Cannot open admin C-R session.", ex);
                        enrollParam.OpenAdminSessionException = ex;
                    }
                }
            }

            // Once any Format applet exists, the lock check covers all applets, not just the
            // Format ones.
            if (existsInitAndCreate)
            {
                try
                {
                    OnSetAction(Localization.Messages.ClientEnrollManager_CheckTokenLock);

                    foreach (var enrollParam in enrollAppletParams)
                    {
                        // An applet that is listed in the parameters but missing on the token
                        // stops the whole check with a localized error naming its id.
                        var currApplet = m_WizardContext.GetCurrentApplet(enrollParam);
                        if (currApplet == null)
                        {
                            throw new Exception(string.Format(Localization.Messages.ClientEnrollManager_TokenHasNoApplets, enrollParam.AppletGlobalId));
                        }

                        // True when either skip check from TokenWizardContextExtension returns
                        // true; applets it skips are not tested for a lock at all.
                        bool skipDorsarioNotInitialized =    TokenWizardContextExtension.SkipCryptoToken2NotInitialized(m_WizardContext, Logger, enrollParam)
                                                        || TokenWizardContextExtension.SkipDorsarioNotInitialized(m_WizardContext, Logger, enrollParam);

                        if (!skipDorsarioNotInitialized && m_WizardHandler.TokenService.IsTokenLocked(m_WizardContext.Token.GlobalId, currApplet.GlobalId))
                        {
                            var unlockMethod = GetUserPinUnlockMethod(currApplet.GlobalId);
                            switch (unlockMethod)
                            {
                                // With the SoPIN method only the admin workstation can unlock, and
                                // only if its admin session opened for this applet. Otherwise a
                                // localized error is thrown.
                                case UserPinUnlockMethod.SoPIN:
                                    if (m_WizardHandler.IsAdminContext)
                                    {
                                        if (enrollParam.OpenAdminSessionException != null)
                                            throw new Exception(Localization.Messages.ClientEnrollManager_UserPINIsLocked_NoCR);

                                        enrollParam.UnlockUserPIN = true;
                                        enrollParam.UserPinUnlockMethod = UserPinUnlockMethod.SoPIN;
                                    }
                                    else
                                        throw new Exception(Localization.Messages.ClientEnrollManager_UserPINIsLocked);
                                    break;

                                // PUK unlock depends on the physical applet's own state. If the
                                // applet is not found or is not user-locked, nothing is set and no
                                // error is raised. With a set PUK, ErrorCount 2 of MaxErrorCount 3
                                // allows a reset, while 3 of 3 throws.
                                case UserPinUnlockMethod.PUK:
                                    {
                                        var physApplet = m_WizardContext.PhysicalToken.Applets.FirstOrDefault(x => string.Equals(x.AppletId, currApplet.GlobalId, StringComparison.InvariantCultureIgnoreCase));
                                        if (physApplet!= null)
                                        {
                                            if (physApplet.UserIsLocked == true)
                                            {
                                                AuthenticatorStatus authPukStatus = physApplet.GetPukStatus();
                                                if (authPukStatus != null && authPukStatus.IsSet)
                                                {
                                                    if (authPukStatus.ErrorCount < authPukStatus.MaxErrorCount)
                                                    {
                                                        // PUK-код используется для разблокировки PIN-кода.
                                                        // Мы не знаем пользовательского PIN-кода, потому следует переинициализировать апплет заново и задать новый PIN-код.
                                                        // В принципе, это как раз и называется - Сброс PIN-кода.
                                                        enrollParam.UnlockUserPIN = true;
                                                        enrollParam.UserPinUnlockMethod = UserPinUnlockMethod.PUK;
                                                    }
                                                    else
                                                        throw new Exception(Localization.Messages.ClientEnrollManager_CannotResetPinSincePukLocked);
                                                }
                                                else
                                                    throw new Exception(Localization.Messages.ClientEnrollManager_CannotResetPinSincePukNotSet);
                                            }

                                        }
                                    }        
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and rethrown, so a locked token stops the caller's flow.
                    Logger.Error(@"Error while to check token lock.", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// One fixed applet id, compared case-insensitively, uses PUK; every other id uses SoPIN.
        /// </summary>
        private UserPinUnlockMethod GetUserPinUnlockMethod(string appletGlobalId)
        {
            if (String.Equals(appletGlobalId, "F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD", StringComparison.InvariantCultureIgnoreCase))
                return UserPinUnlockMethod.PUK;
            return UserPinUnlockMethod.SoPIN;
        }

        /// <summary>
        /// Returns false, with the exception stored on the context, on any failure in the exchange.
        /// On success the context's Token and ClientContextId are replaced with values from the
        /// server's last reply.
        /// </summary>
        private bool ProcessEnrollImpl()
        {
            try
            {

                // Handlers are looked up by the command's exact runtime type. A command with no
                // entry gets null from the table, the Execute call fails, and enrollment returns
                // false.
                var tokenCommandHandlers = Hashtable.Synchronized(new Hashtable());
                tokenCommandHandlers.Add(typeof(GetEnrollContextCommand), new GetEnrollContextHandler(m_WizardContext));
                tokenCommandHandlers.Add(typeof(InitTokenCommand), new InitTokenHandler(m_WizardContext));
                tokenCommandHandlers.Add(typeof(FormatTokenCommand), new FormatTokenHandler(m_WizardContext));
                tokenCommandHandlers.Add(typeof(ResetPinCommand), new ResetPinHandler(m_WizardContext));
                tokenCommandHandlers.Add(typeof(EnrollFingerPrintsCommand), new EnrollFingerPrintsHandler(m_WizardContext));
                tokenCommandHandlers.Add(typeof(CreateAuthenticatorCommand), new CreateAuthenticatorHandler(m_WizardContext));
                tokenCommandHandlers.Add(typeof(SetLabelCommand), new SetLabelHandler(m_WizardContext));
                if (_printingHelper != null)
                    tokenCommandHandlers.Add(typeof(PrintEnrollDocumentCommand), new PrintEnrollDocumentHandler(m_WizardContext, _printingHelper));

                // Осуществляем выпуск токенов, если выпускаем новый токен, тоесть инициализация не нужна
                OnShowCurrentState(@"StartEnroll");
                var dataToClient = m_WizardContext.ActionDataToClient;
                var enrollActionContext = ((ActionData)dataToClient).TypedContext<EnrollTokenActionContext>();
                // Copies the Usage chosen in the wizard onto the server's applet parameters,
                // matching on AppletGlobalId. Applets without a match keep the server's value, and
                // nothing is copied unless both lists exist.
                if (enrollActionContext.EnrollAppletParams != null && WizardContext.EnrollAppletParams != null)
                {
                    foreach (var app in enrollActionContext.EnrollAppletParams)
                    {
                        var enrollWizardAppletParam = WizardContext.EnrollAppletParams.FirstOrDefault(x => x.AppletGlobalId == app.AppletGlobalId);
                        if (enrollWizardAppletParam != null)
                            app.Usage = enrollWizardAppletParam.Usage;
                    } 
                }
                var next = true;
                while (next)
                {
                    var actionDataToServer = ActionDataToServer.FromDataToClient(dataToClient);
                    if ((dataToClient).Commands != null)
                    {
                        // ToArray forces every command in the batch to run, in order, before the
                        // results are sent. Each command gets a fresh handler context and field
                        // collector bound to the parent form.
                        actionDataToServer.Results = (dataToClient).Commands.Select(c =>
                        {
                            OnShowCurrentState(c);
                            var handlerContext = new BaseTokenCommandHandlerContext(c, m_WizardHandler.TokenService, m_WizardHandler.CryptoService, new DefaultFieldsCollector(m_ParentForm), m_ParentForm);
                            return ((ITokenCommandHandler)tokenCommandHandlers[c.GetType()]).Execute(handlerContext);
                        }).ToArray();
                    }
                    // Only the first result is checked. If it is an ErrorCommandResult, its
                    // ErrorInfo becomes the exception message and the loop ends.
                    var illegalResult = (actionDataToServer.Results != null && actionDataToServer.Results.Length > 0 && actionDataToServer.Results[0] is ErrorCommandResult);
                    if (illegalResult)
                        throw new Exception(((ErrorCommandResult)actionDataToServer.Results[0]).ErrorInfo);
                    // The server's next batch comes back through the out parameter, and the loop
                    // continues while ProcessAction returns true.
                    next = m_WizardHandler.ProcessAction(actionDataToServer, out dataToClient);
                }
                m_WizardContext.Token = ((ActionData)dataToClient).TypedContext<EnrollTokenActionContext>().Token;
                m_WizardContext.ClientContextId = ((ActionData)dataToClient).TypedContext<EnrollTokenActionContext>().ClientContextId;

                // Closes the server action with the final client data after the token values have
                // been read from it.
                m_WizardHandler.FinishAction(ActionDataToServer.FromDataToClient(dataToClient));

                OnShowCurrentState(@"FinishEnroll");
            }
            catch (Exception ex)
            {
                Logger.Error(@"Error on ProcessEnroll", ex);
                m_WizardContext.Exception = ex;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false, with the exception stored on the context, if any post-enroll step throws.
        /// An applet that was initialized with a non-empty UserPIN and EnforceUserPinChange has
        /// that flag written to the token, which needs the physical token and its id.
        /// </summary>
        private bool ProcessPostEnrollImpl()
        {
            try
            {

                foreach (var a in m_WizardContext.EnrollAppletParams)
                {
                    // если был сброшен PIN-код администратором и установлен признак вынужденной негенерации PIN-кода
                    // то необходимо установить соответствующий признак приложения в токен
                    if (a.InitType == TokenInitializationType.Init && a.EnforceUserPinChange && !String.IsNullOrEmpty(a.UserPIN))
                    {
                        SYRERIX.Common.Helpers.CheckNull(WizardContext.PhysicalToken, "WizardContext.PhysicalToken");
                        SYRERIX.Common.Helpers.CheckNullOrEmpty(WizardContext.PhysicalToken.TokenId, "WizardContext.PhysicalToken.TokenId");
                        m_WizardHandler.TokenService.EnforceUserPinChange(WizardContext.PhysicalToken.TokenId, a.AppletGlobalId, a.UserPIN, true);
                    }
                }

                // Печатаем все документы, кроме паспорта. Паспорт был напечатан уже внутри ProcessEnrollImpl
                if (m_WizardHandler.IsAdminContext)
                {
                    // Sets up the KC act document from its profile flag and template id names,
                    // then prints it with the handler's error handling; this happens only in admin
                    // context.
                    m_WizardHandler.PrepareDocumentForPrinting(m_WizardContext, @"PrintKCAct", @"PrintKCActTemplateId", Localization.Messages.ClientEnrollManager_PrintKCAct_Name);
                    m_WizardHandler.PrintDocumentWithErrorHandling(m_WizardContext, m_ParentForm, false);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(@"Error on ProcessPostEnroll", ex);
                m_WizardContext.Exception = ex;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing unless a step stored an exception. A failure while publishing is only
        /// logged, so the caller's false result is unchanged.
        /// </summary>
        private void PublishEnrollErrorImpl()
        {
            try
            {
                if (m_WizardContext.Exception != null)
                {
                    var ev = new AdminEventLog();
                    ev.EventTypeId = 4;
                    ev.MessageId = 101019;
                    // The event carries the physical token id as its argument and the text of the
                    // stored exception.
                    ev.Arg1 = m_WizardContext.PhysicalToken.TokenId;
                    ev.Exception = SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(m_WizardContext.Exception);
                    ev.EventCategoryCode = EventCategoriesMap.TOKEN;

                    m_WizardHandler.PublishAdminEvent(ev, EventCategoriesMap.TOKEN, m_WizardContext.UserId);
                }
            }
            catch (Exception ex)
            {
                // This log line reads PhysicalToken.TokenId again, so it needs a physical token on
                // the context.
                Logger.Error($@"PublishEnrollError failed for token {m_WizardContext.PhysicalToken.TokenId}.", ex);
            }
        }

        /// <summary>
        /// A token that has no applets gets its applet list from a Token built from the physical
        /// token and the handler's token models. A null token is replaced by a new one in Unknown
        /// state, which is also stored on the context.
        /// </summary>
        private Admin.Interfaces.Entities.Token GetServerToken(Admin.Interfaces.Entities.Token token)
        {
            if (token != null)
            {
                if (token.Applets == null || token.Applets.Count == 0) // force - чтобы сервер получил полные данные
                {
                    Admin.Interfaces.Entities.Token dummy = new Admin.Interfaces.Entities.Token(m_WizardContext.PhysicalToken, m_WizardHandler.TokenModels);
                    token.Applets = dummy.Applets;
                }
                return token;
            }

            var serverToken = new Admin.Interfaces.Entities.Token(m_WizardContext.PhysicalToken, m_WizardHandler.TokenModels);
            serverToken.State = TokenStateMask.Unknown; // информацию о состоянии получим при выпуске

            return m_WizardContext.Token = serverToken;
        }

        /// <summary>
        /// Checks that an admin PIN was entered, that the physical applet exists, that it does not
        /// use PUK unlock and that it allows admin credential changes. Then it opens an admin
        /// session only to prove that one can be opened. Any failure while opening is wrapped in a
        /// localized error, with the original exception kept as the inner one.
        /// </summary>
        private void OpenAdminSessionCR(EnrollAppletParams enrollAppletParams)
        {
            // получим пин-код	
            if (string.IsNullOrEmpty(enrollAppletParams.CurrentAdminPIN))
                throw new ArgumentException(Localization.Messages.ClientEnrollManager_NoAdminPIN);

            var physicalApplet = m_WizardContext.GetCurrentPhysicalApplet(enrollAppletParams);
            if (physicalApplet == null)
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);

            // определить тип разблокировки пользовательского PIN-кода
            var appletId = physicalApplet.AppletId;

            // PUK applets are rejected with the same error as applets lacking the capability, so
            // admin unlock is never tried on them.
            if (GetUserPinUnlockMethod(enrollAppletParams.AppletGlobalId) == UserPinUnlockMethod.PUK)
            {
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CHANGING_USER_CREDENTIALS_BY_ADMIN, physicalApplet.DisplayName);
            }

            // проверить, что апплет поддерживает вход администратора по C-R
            if (!physicalApplet.Capabilities.HasFlag(Capability.ChangeUserCredentialsByAdmin))
            {
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CHANGING_USER_CREDENTIALS_BY_ADMIN, physicalApplet.DisplayName);
            }

            // открыть сессию администратору
            try
            {
                // Applets that support challenge-response get a session driven by GetResponse; all
                // others get a session opened directly with the admin PIN.
                if (physicalApplet.Capabilities.HasFlag(Capability.ChallengeResponse))
                {
                    // The using block with an empty body disposes the session as soon as it opens.
                    using (m_WizardHandler.TokenService.OpenAdminSessionCR(m_WizardContext.Token.GlobalId, appletId,
                        c => GetResponse(c, enrollAppletParams)))
                    { }
                }
                else
                {
                    using (m_WizardHandler.TokenService.OpenAdminSession(m_WizardContext.Token.GlobalId, appletId,
                        enrollAppletParams.CurrentAdminPIN))
                    { }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Localization.Messages.ClientEnrollManager_OpenAdminSessionCR_Error, ex);
            }
        }

        /// <summary>
        /// The token service computes the response to the challenge from the applet's current admin
        /// PIN and its global id.
        /// </summary>
        private string GetResponse(string challenge, EnrollAppletParams enrollAppletParams)
        {
            var response = m_WizardHandler.TokenService.GenerateResponse(challenge, enrollAppletParams.CurrentAdminPIN, enrollAppletParams.AppletGlobalId);
            return response;
        }

        /// <summary>
        /// Taken from the wizard handler in both constructors; when it is null, no document print
        /// handler is registered.
        /// </summary>
        private IPrintingHelper _printingHelper;
    }
}
