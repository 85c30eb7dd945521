/*
 * Synchronizes one token with the server and reports notifications back to it from the client
 * extension. Each AddNotification shortcut fills in the current user, a fixed application
 * identifier and the vendor category code, then hands off to one base overload. That overload
 * sends a single Notification through m_ServerClient. SyncTokenImplemetation hooks authentication
 * handlers, runs a ClientSyncManager, publishes the resulting report and decides whether the token
 * still needs syncing. ResetTokenNeedSyncIfNeed and BatchProcessComplete adjust a token's sync
 * flag and signal the end of a batch. Failures in notification and event code are caught and
 * dropped rather than passed to callers.
 */
#region usings

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.Interfaces;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Serialization;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI;
using MelmeLin.Common.UI.Wizards;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Common.UserStoreSyncStubs;
using MelmeLin.Transport;
using Notification = MelmeLin.Transport.Notification;
using Aladdin.EMS.Client.UI.Wizards;
using Aladdin.EMS.Common;
using log4net;
using PostSharp.Aspects;
using VendorAppInfo = Aladdin.EMS.Common.VendorAppInfo;

#endregion

namespace Aladdin.EMS.Client.UI.Extensions
{
    /// <summary>
    /// Расширение серверного клиента
    /// </summary>
    public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
    {
        /// <summary>
        /// Уведомление об окончании обработки
        /// </summary>
        private void BatchProcessComplete(bool needSwitchFast)
        {
            // Any exception from raising the event is discarded, so finishing a batch never throws
            // back to the caller.
            try
            {
                // The event is raised synchronously with a delayed start, batch processing marked
                // as stopped, and the caller's needSwitchFast passed through as MustChangeFast.
                Helpers.RaiseEventSyncAndSafe(bj, this, new TimerSettingsEventArgs { DelayedStart = true, BatchProcessingStart = false, MustChangeFast = needSwitchFast });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the NeedSync and CheckCanSyncFault states are considered, and every other state is
        /// left untouched. For example, NeedSync with no server object becomes NotNeedSync, while
        /// NeedSync on a locked server token stays NeedSync.
        /// </summary>
        private static void ResetTokenNeedSyncIfNeed(MetaToken token)
        {
            if (token.NeedSync == ESyncNeedState.NeedSync || token.NeedSync == ESyncNeedState.CheckCanSyncFault)
            {
                if (token.HasServerObject)
                {
                    // A locked server token keeps its flag, so it is still treated as needing
                    // sync.
                    if (token.ServerToken.State == TokenStateMask.Locked)
                    {
                        //кейс временного токена
                    }
                    else
                    {
                        token.NeedSync = ESyncNeedState.NotNeedSync;
                    }
                }
                else //Если токена на сервере не осталось
                {
                    // With no server-side token left there is nothing to sync against, so the flag
                    // is cleared.
                    token.NeedSync = ESyncNeedState.NotNeedSync;
                }
            }
        }

        /// <summary>
        /// Добавление записи к списку уведомлений 
        /// </summary>
        /// <param name="notifType">Тип уведомления</param>
        private void AddNotification(string currentUserExternalId, string applicationIdentificator, string eventCategoryCode, int notifType, string error, string eventData, string arg1,
                             string arg2, string arg3, string arg4)
        {
            // This overload sends an array holding exactly one notification. An exception from the
            // server call is caught here, so a failed notification never interrupts the operation
            // that reported it.
            try
            {
                m_ServerClient.AddNotifications(new[]
                {
                    new Notification
                    {
                        UserExternalId = currentUserExternalId,
                        ApplicationId = applicationIdentificator,
                        EventCategotyCode = eventCategoryCode,
                        Type = notifType,
                        ExceptionDetails = error,
                        EventData = eventData,
                        Arg1 = arg1,
                        Arg2 = arg2,
                        Arg3 = arg3,
                        Arg4 = arg4
                    }
                });
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// This shortcut sends only the notification type, cast to int. Exception details, event
        /// data and all four arguments are null.
        /// </summary>
        private void AddNotification(ApplicationNotificationType notifType)
        {
            try
            {
                AddNotification(CurrentUserExtrernalId, "E9AD8886-8932-4FA3-A259-20CFA1B5ADEC", VendorAppInfo.ApplicationCategoryCode, (int)notifType, null, null, null, null, null, null);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// This shortcut carries the four caller arguments. Exception details and event data stay
        /// null.
        /// </summary>
        private void AddNotification(ApplicationNotificationType notifType, string Arg1, string Arg2, string Arg3, string Arg4)
        {
            try
            {
                AddNotification(CurrentUserExtrernalId, "E9AD8886-8932-4FA3-A259-20CFA1B5ADEC", VendorAppInfo.ApplicationCategoryCode, (int)notifType, null, null, Arg1, Arg2, Arg3, Arg4);
            }
            catch (Exception e)
            {
            }
        }
      
        /// <summary>
        /// A non-null report is serialized into EventData. A null report sends null data, and any
        /// argument that is not given defaults to null.
        /// </summary>
        private void AddNotification(ApplicationNotificationType notifType, SyncReport syncReport, string arg1 = null, string arg2 = null, string arg3 = null, string arg4 = null)
        { 
            try
            {
                string data = syncReport != null ? syncReport.Serialize() : null;


                AddNotification(CurrentUserExtrernalId, "E9AD8886-8932-4FA3-A259-20CFA1B5ADEC", VendorAppInfo.ApplicationCategoryCode, (int)notifType, null, data, arg1, arg2, arg3, arg4);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// The error text goes into ExceptionDetails alongside the four arguments, and event data
        /// stays null.
        /// </summary>
        private void AddNotification(ApplicationNotificationType notifType, string error, string arg1, string arg2, string arg3, string arg4)
        {
            try
            {
                AddNotification(CurrentUserExtrernalId, "E9AD8886-8932-4FA3-A259-20CFA1B5ADEC", VendorAppInfo.ApplicationCategoryCode, (int)notifType, error, null, arg1, arg2, arg3, arg4);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Only the error text is sent, and every argument slot is null.
        /// </summary>
        private void AddNotification(ApplicationNotificationType notifType, string error)
        {
            try
            {
                AddNotification(CurrentUserExtrernalId, "E9AD8886-8932-4FA3-A259-20CFA1B5ADEC", VendorAppInfo.ApplicationCategoryCode, (int)notifType, error, null, null, null, null, null);
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Получим наименование аплета. server не отдает. а на клиенте все есть
        /// </summary>
        private string GetAppletUsage(MetaToken token, string tokenId, string appetId)
        {

            // Returns null when the token, its applet list or either id is missing, or when the
            // token ids differ. Any exception inside also produces null instead of propagating.
            try
            {
                var appId = appetId;
                if (token == null || token.Applets == null || string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(tokenId) ||
                    string.IsNullOrEmpty(token.TokenId) ||
                    !token.TokenId.Equals(tokenId, StringComparison.InvariantCultureIgnoreCase))
                    return null;
                // Applet ids are compared case-insensitively. If several applets match, the first
                // one in the list supplies the usage.
                var appletInfo = token.Applets.FirstOrDefault(a => a.AppletId.Equals(appId, StringComparison.InvariantCultureIgnoreCase));
                if (appletInfo == null)
                    return null;
                else
                    return appletInfo.Usage;

            }
            catch { }
            return null;
        }
       
        /// <summary>
        /// Синхронизация токена
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private SyncReport SyncTokenImplemetation(MetaToken token, out bool syncFinished)
        {
            // MethodImplOptions.Synchronized locks on the instance, so two token syncs on the same
            // extension never run at once. The local copy is the token the usage callback below
            // reads from.
            MetaToken t1 = token;
            var tokenAuthHelper = new TokenAuthHelper((Form)mainHandle, m_TokenService);
            tokenAuthHelper.GetAppletUsage = (tokenId, appletId) => GetAppletUsage(t1, tokenId, appletId);

            // Handlers are attached before the sync starts so that authentication prompts raised
            // during the sync reach this helper. The outer finally detaches them, so they do not
            // pile up across calls.
            m_CryptoService.OnAuthRequired += tokenAuthHelper.OnAuthHandler;
            m_TokenService.OnAuthRequired += tokenAuthHelper.OnAuthHandler;
            try
            {
                // The fetched user is used both to fill a missing owner on the server token and to
                // ask whether sync is still needed.
                User user = m_clientManager.GetUserByExternalId(CurrentUserExtrernalId);
                Logger.DebugFormat("User fetched: {0}", user.AccountName);
                if (token.ServerToken != null)
                {
                    int? userfromToken = token.ServerToken.UserId;
                    // Only a missing user id is filled in, and an id that is already set is kept.
                    if (!userfromToken.HasValue)
                    {
                        token.ServerToken.UserId = user.Id;
                    }
                }

                var syncmanager = new ClientSyncManager(new TokenClientEnrollWizardHandler(m_clientManager, m_ServerClient), token.ServerToken, token.TalToken, mainHandle);
                syncmanager.ShowCurrentState += ShowCurrentState;
                try
                {
                    // When ProcessSync returns false, the wizard's exception is rethrown if there
                    // is one. Without an exception, execution falls through and the report is
                    // still returned.
                    if (!syncmanager.ProcessSync())
                    {
                        if (syncmanager.WizardContext.Exception != null)
                            throw syncmanager.WizardContext.Exception;
                    }
                }
                finally
                {
                    // Unsubscribing in finally keeps the sync manager from holding this handler
                    // even when the sync throws.
                    syncmanager.ShowCurrentState -= ShowCurrentState;
                }
                var report = syncmanager.WizardContext.SyncReport;
                Logger.Debug("SyncReport created locally");
                // The report event is raised asynchronously with mainHandle as the sender, so
                // listeners do not delay the rest of the sync.
                Helpers.RaiseEventAsyncAndSafe(OnSyncReportArrived, mainHandle, new SyncReportEventArgs { Report = report });
                Logger.Debug("SyncReport event raised");
                // User-store tokens always count as finished. For other tokens, syncFinished is
                // the negation of the client manager's check against the server token id and user
                // id.
                if (UserStoreSyncHelper.IsUserStore(token.TokenId))
                {
                    syncFinished = true;
                }
                else
                {
                    syncFinished = !m_clientManager.CheckNeedToSynchronize(token.ServerToken.Id, user.Id, true);
                }
                // The logged value is !syncFinished, which equals the CheckNeedToSynchronize
                // result for ordinary tokens and false for user-store tokens.
                Logger.DebugFormat("CheckNeedToSynchronize returned {0}",!syncFinished);
               
                Logger.DebugFormat("<< Завершена синхронизация токена {0}", token.TokenId);
                return report;
            }
            finally
            {
                // The progress dialog reference is cleared whether the sync returns or throws.
                m_ProgressDialog = null;
                m_CryptoService.OnAuthRequired -= tokenAuthHelper.OnAuthHandler;
                m_TokenService.OnAuthRequired -= tokenAuthHelper.OnAuthHandler;
            }
        }
    }
}
