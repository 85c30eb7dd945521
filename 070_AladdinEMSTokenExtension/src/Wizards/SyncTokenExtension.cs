/*
 * Runs token synchronization as an enroll-wizard step by driving a server-side sync action. The
 * server sends token commands, the client runs them through registered ITokenCommandHandler
 * extensions, and it returns the results until the server stops sending commands. While this runs,
 * the auth events of the token and crypto services go to a TokenAuthHelper, which resolves applet
 * usage through GetAppletUsage and the wizard context. After each action, the report items decide
 * whether to finish or to wait and start a new action, within configured timeouts. When it
 * finishes, the collected report is stored in the wizard context; a failure is published as an
 * admin event and rethrown.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;

using log4net;
using Aladdin.EMS.Common;
using MelmeLin.Common;
using MelmeLin.Common.UI;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.UI.UserInput;
using MelmeLin.Common.UI.Wizards.Tokens;

using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
// TOKEN is a category of the platform's map (055), not of the EMS one (068)
using EventCategoriesMap = MelmeLin.Common.EventCategoriesMap;


namespace Aladdin.EMS.TokenExtension.Wizards
{
    public class SyncTokenExtension : IEnrollWizardExtension
    {
        /// <summary>
        /// Entry point called by the wizard: any failure in the implementation publishes an admin
        /// event under the platform's TOKEN category, with the physical token id as Arg1, before
        /// the exception reaches the wizard.
        /// </summary>
        public void ExecuteEnrollExtension(IClientEnrollManager clientEnrollManager)
        {
            try
            {
                ExecuteEnrollExtensionImpl(clientEnrollManager);
            }
            catch (Exception e)
            {
                AdminEventLog adminEventLog = new AdminEventLog();
                adminEventLog.EventTypeId = 4;
                adminEventLog.MessageId = 101031;
                adminEventLog.ApplicationId = Constants.ApplicationIdentificatorGuid;
                adminEventLog.Arg1 = clientEnrollManager.WizardContext.PhysicalToken.TokenId;
                adminEventLog.Exception = SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(e);
                adminEventLog.EventCategoryCode = VendorAppInfo.ApplicationCategoryCode;
                clientEnrollManager.WizardHandler.PublishAdminEvent(adminEventLog, EventCategoriesMap.TOKEN, clientEnrollManager.WizardContext.UserId);

                // A bare throw rethrows the same exception with its original stack trace, so the
                // wizard still fails after the event is logged.
                throw;
            }
        }
        
        /// <summary>
        /// Performs the whole sync; all state lives in locals, so each call starts with fresh
        /// handlers, report list and stopwatch.
        /// </summary>
        private void ExecuteEnrollExtensionImpl(IClientEnrollManager clientEnrollManager)
        {
            TokenCredentials[] tokenCredentials = null;
            // Credentials are read up front only when some applet is formatted or has no
            // initialization type, or when the wizard restores a local key; otherwise
            // tokenCredentials stays null when handed to the helper.
            if ((clientEnrollManager.WizardContext.EnrollAppletParams != null &&
                    clientEnrollManager.WizardContext.EnrollAppletParams.Any(a => 
                        a.InitType == TokenInitializationType.Format || a.InitType == TokenInitializationType.None)) ||
                    clientEnrollManager.WizardContext.TokenWizardType == TokenWizardType.RestoreLocalKey)
            {
                tokenCredentials = clientEnrollManager.WizardContext.GetTokenCredentials();
            }

            string tokenPin = String.Empty;

            // The finally block below runs inside this using, so every handler is detached before
            // the helper is disposed.
            using (var authHelper = new TokenAuthHelper((System.Windows.Forms.Form)clientEnrollManager.ParentForm, clientEnrollManager.WizardHandler.TokenService, tokenPin, tokenCredentials, true))
            {
                // The lambda captures the wizard context, so the helper can ask for the usage of
                // any token/applet pair it meets during authentication.
                authHelper.GetAppletUsage = (tokenId, appletId) =>
                {
                    return GetAppletUsage(clientEnrollManager.WizardContext, tokenId, appletId);
                };

                // The same handler is attached to both services, so auth requests from either side
                // are answered by one helper.
                clientEnrollManager.WizardHandler.TokenService.OnAuthRequired += authHelper.OnAuthHandler;
                clientEnrollManager.WizardHandler.CryptoService.OnAuthRequired += authHelper.OnAuthHandler;

                // OnCredentialsPresent exists only on ITokenService2; the same null check decides
                // whether it is detached in finally.
                var tokenService = clientEnrollManager.WizardHandler.TokenService as ITokenService2;
            
                if (tokenService != null)
                {
                    tokenService.OnCredentialsPresent += authHelper.OnCredentialsPresent;
                }

                try
                {
                    // Built once and reused by every BeginAction round. InitializedApplets holds
                    // the global ids of applets flagged IsInitToken, or null when there are no
                    // applet params; a missing ClientContextId gets a new Guid once, not one per
                    // round.
                    SyncActionParams syncActionParams = new SyncActionParams
                    {
                        ExternalTokenId = clientEnrollManager.WizardContext.PhysicalToken.TokenId,
                        InternalTokenId = clientEnrollManager.WizardContext.Token.Id,
                        UserId = clientEnrollManager.WizardContext.UserId,
                        WorkstationId = clientEnrollManager.WizardHandler.GetWorkstationAccountId(),
                        InitializedApplets = clientEnrollManager.WizardContext.EnrollAppletParams != null ?
                             clientEnrollManager.WizardContext.EnrollAppletParams
                         .Where(ap => ap.IsInitToken)
                         .Select(ap => ap.AppletGlobalId).ToArray() : null,

                        ClientContextId = clientEnrollManager.WizardContext.ClientContextId ?? Guid.NewGuid()
                    };

                    // Keyed by SupportedCommandType and looked up by each command's runtime type;
                    // Add throws if two extensions claim the same command type.
                    Hashtable tokenCommandHandlers = Hashtable.Synchronized(new Hashtable());

                    IExtensionManager extensionManager = clientEnrollManager.WizardHandler.ExtensionManager;

                    foreach (ITokenCommandHandler handler in extensionManager.GetExtensions<ITokenCommandHandler>())
                    {
                        tokenCommandHandlers.Add(handler.SupportedCommandType, handler);
                    }

                    // Without a configuration extension the defaults apply. Both timeouts are
                    // seconds: the check timeout is multiplied by 1000 for Thread.Sleep, and the
                    // total is compared with elapsed seconds.
                    ISyncTokenConfig tokenSyncConfig = extensionManager.GetExtension<ISyncTokenConfig>() ?? new SyncTokenDefaultConfig();

                    int checkTimeout = tokenSyncConfig.CheckSyncTimeout;
                    int totalTimeout = tokenSyncConfig.TotalSyncTimeout;

                    Logger.DebugFormat("Check sync timeout:'{0}'", checkTimeout);
                    Logger.DebugFormat("Total sync timeout:'{0}'", totalTimeout);

                    ActionDataToClient actionDataToClient = null;

                    clientEnrollManager.OnShowCurrentState("StartSync");

                    bool finished = false;

                    // Started once before all rounds, so the total timeout also counts the time
                    // spent sleeping between rounds.
                    var totalSyncWatch = Stopwatch.StartNew();

                    // Collects the items of every round, so the final report holds all of them,
                    // including repeated items for the same profile.
                    List<SyncReportItem> syncReportItems = new List<SyncReportItem>();

                    // Each pass starts a new server action; a pass ends either finished or with a
                    // sleep before the next BeginAction.
                    while (!finished)
                    {
                        actionDataToClient = clientEnrollManager.WizardHandler.BeginAction(syncActionParams);

                        bool clientActionEnded = true;

                        // Inner exchange: it continues while ProcessAction returns true, each time
                        // answering the commands the server last sent.
                        while (clientActionEnded)
                        {
                            // The reply is derived from the last server message before results are
                            // attached to it.
                            ActionDataToServer actionDataToServer = ActionDataToServer.FromDataToClient(actionDataToClient);

                            if (actionDataToClient.Commands != null)
                            {
                                foreach (var serverCommand in actionDataToClient.Commands)
                                {
                                    Logger.DebugFormat(">> C сервера получена команда '{0}'", serverCommand.Name);
                                }

                                // Select is lazy, so ToArray makes every handler run here, in
                                // command order, each command shown as the current state first; a
                                // command type with no handler throws and ends the whole sync.
                                actionDataToServer.Results = actionDataToClient.Commands.Select((c) =>
                                {
                                    var commandHandler = tokenCommandHandlers[c.GetType()] as ITokenCommandHandler;
                                    if (commandHandler == null)
                                    {
                                        throw new Exception(String.Format("CommandHandler for '{0}' is not found", c.GetType().Name));
                                    }

                                    clientEnrollManager.OnShowCurrentState(c);

                                    return commandHandler.Execute(new BaseTokenCommandHandlerContext(c, clientEnrollManager.WizardHandler.TokenService, clientEnrollManager.WizardHandler.CryptoService,
                                        new DefaultFieldsCollector(clientEnrollManager.ParentForm), clientEnrollManager.ParentForm));
                                }).ToArray();


                                foreach (var commandResult in actionDataToServer.Results)
                                {
                                    Logger.DebugFormat(">> На сервер отправлен результат команды '{0}'", commandResult.Name);
                                }

                                // Only the first result is inspected; if it is an
                                // ErrorCommandResult, its ErrorInfo becomes the exception message.
                                if (actionDataToServer.Results != null &&
                                    actionDataToServer.Results.Length > 0 &&
                                    actionDataToServer.Results[0] is ErrorCommandResult)
                                {
                                    throw new Exception(((ErrorCommandResult)actionDataToServer.Results[0]).ErrorInfo);
                                }
                            }

                            Logger.DebugFormat(">> Вызов ProcessAction - '{0}' у сервера", syncActionParams.ActionType);

                            // When this returns false, actionDataToClient holds the server's final
                            // data for the round, read below.
                            clientActionEnded = clientEnrollManager.WizardHandler.ProcessAction(actionDataToServer, out actionDataToClient);
                        }

                        Logger.Debug(">> С сервера не получено команд");

                        // These items belong to the current round only; earlier rounds are already
                        // in syncReportItems.
                        SyncReportItem[] reportItems = actionDataToClient.TypedContext<SyncTokenActionContext>().ReportItems.ToArray();
                        
                        Logger.DebugFormat("Current sync report items: '{0}'", reportItems.Length);

                        if (reportItems.Length > 0)
                        {
                            syncReportItems.AddRange(reportItems);

                            // Keeps the last item of this round for each profile, so a profile's
                            // latest state decides. For example, a profile with
                            // TokenAuthGenStarted and then TokenAuthGenFinished is judged by
                            // TokenAuthGenFinished.
                            var grouppedItems = reportItems
                                .GroupBy(k => k.ProfileId)
                                .Select(g => g.Last())
                                .ToList();

                            grouppedItems.ForEach(report => Logger.DebugFormat("SyncReport: profileIdName: '{0}' - '{1}', itemType: '{2}'",
                                                    report.ProfileId, report.ProfileName, report.ItemType));

                            //если НЕТ элементов, ожидающих продолжения операции на клиенте, то завершаем синхр
                            if (grouppedItems.Any(r => r.ItemType == ReportItemType.TokenAuthGenStarted ||
                                                       r.ItemType == ReportItemType.TokenAuthGenFinished))
                            {
                                // Only when some profile's latest item is an auth-gen start or
                                // finish does ContinueWaitingIssue matter; with none set, sync
                                // ends at once.
                                if (grouppedItems.Any(r => r.ContinueWaitingIssue))
                                {
                                    var totalElapsedSeconds = totalSyncWatch.Elapsed.TotalSeconds;

                                    Logger.DebugFormat("Total sync elapsed time: '{0}'. Total sync timeout: '{1}'", totalElapsedSeconds, totalTimeout);

                                    // With totalTimeout 300 and checkTimeout 10, rounds repeat
                                    // with 10-second pauses until a round ends after more than 300
                                    // seconds have passed; sync then finishes even though items
                                    // are still waiting.
                                    if (totalElapsedSeconds > totalTimeout)
                                    {
                                        finished = true;
                                        Logger.Debug("Sync complete due to total sync timeout has been reached");
                                    }
                                    else
                                    {
                                        Logger.DebugFormat("Waiting check sync timeout...");
                                        clientEnrollManager.OnShowCurrentState("WaitSync");
                                        // Blocks the current thread for checkTimeout seconds; the
                                        // outer loop then begins a new action with the same
                                        // params.
                                        Thread.Sleep(checkTimeout * 1000);
                                        Logger.DebugFormat("Waiting done");
                                    }
                                }
                                else
                                {
                                    finished = true;
                                    Logger.Debug("Sync complete due to no any pending object creation at sync reports");
                                }
                            }
                            else
                            {
                                finished = true;
                                Logger.Debug("Sync complete due to no any pending object creation at sync reports");
                            }

                        
                        }
                        else
                        {
                            finished = true;
                            Logger.Debug("Sync complete due to no any items at sync reports");
                        }

                        if (finished)
                        {
                            // The report joins the items of all rounds, while the token id and
                            // user name come from the last round's context.
                            SyncReport syncReport = new SyncReport
                            {
                                Items = syncReportItems.ToArray(),
                                TokenId = actionDataToClient.TypedContext<SyncTokenActionContext>().ExternalTokenId,
                                UserName = actionDataToClient.TypedContext<SyncTokenActionContext>().User.AccountName
                            };

                            clientEnrollManager.WizardContext.SyncReport = syncReport;

                            // The document count is also taken from the last round only.
                            clientEnrollManager.WizardContext.NormativeDocumentsCount = actionDataToClient.TypedContext<SyncTokenActionContext>().NormativeDocumentsCount;

                            // FinishAction is called just once, for the last action; rounds that
                            // end in waiting start a new action without finishing the previous
                            // one.
                            clientEnrollManager.WizardHandler.FinishAction(ActionDataToServer.FromDataToClient(actionDataToClient));
                        }
                    }

                    // Reached only when no round has thrown.
                    clientEnrollManager.OnShowCurrentState("FinishSync");
                }
                finally
                {
                    // Detaching in finally keeps the helper from staying subscribed to the shared
                    // services after either success or failure.
                    clientEnrollManager.WizardHandler.CryptoService.OnAuthRequired -= authHelper.OnAuthHandler;
                    clientEnrollManager.WizardHandler.TokenService.OnAuthRequired -= authHelper.OnAuthHandler;

                    if (tokenService != null)
                    {
                        tokenService.OnCredentialsPresent -= authHelper.OnCredentialsPresent;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the usage can't be decided: no token or applets in the context, an
        /// empty token or applet id, an empty GlobalId, or a token id that differs from GlobalId
        /// ignoring case. A matching token that lacks the applet is an error instead.
        /// </summary>
        private string GetAppletUsage(TokenWizardContext context, string tokenId, string appletId)
        {
            if (context.Token == null || context.Token.Applets == null || 
                String.IsNullOrEmpty(tokenId) || String.IsNullOrEmpty(appletId) ||
                String.IsNullOrEmpty(context.Token.GlobalId) || 
                !context.Token.GlobalId.Equals(tokenId, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            // Applet ids are compared ignoring case, like the token id above; the first match
            // wins.
            Applet applet = context.Token.Applets.FirstOrDefault(a => a.GlobalId.Equals(appletId, StringComparison.InvariantCultureIgnoreCase));
            if (applet == null)
            {
                // The localized message is formatted with the token id and the applet id, in that
                // order.
                throw new Exception(String.Format(Localization.Messages.SyncTokenExtension_ApplicationIsNotFound, tokenId, appletId));
            }

            return applet.Usage;
        }

        // logger
        private ILog Logger = LogManager.GetLogger(typeof(SyncTokenExtension).Name);
    }
}
