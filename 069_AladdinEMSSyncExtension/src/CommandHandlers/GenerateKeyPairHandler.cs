/*
 * Carries out a key-pair generation command on a token and reports the outcome as a result object.
 * It looks up the token and, when the command asks for a DS PIN, makes sure the PIN is set on the
 * applet the token service ranks first for the provider, asking the user through a dialog if it is
 * not yet set. It then generates the key pair, with or without an exported backup, and returns the
 * key ID together with the command's identifiers. Any exception inside Execute becomes an
 * ErrorSyncCommandResult instead of propagating. SupportedCommandType, fixed in the constructor,
 * names the command class this handler takes.
 */
namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using SYRERIX.Common.Tracing;
    using log4net;

    using SYRERIX.Common;
    using MelmeLin.Common;
    using MelmeLin.Common.Crypto;
    using MelmeLin.Common.Exceptions;
    using MelmeLin.Common.Tokens;
    using MelmeLin.Common.UI;
    using MelmeLin.Common.UI.Localization;
    using MelmeLin.Admin.Interfaces.Actions;
    using MelmeLin.Admin.Interfaces.Actions.Sync;
    using MelmeLin.CryptoCore.Model;
    using System.Collections.Generic;

    /// <summary>
    /// обработчик команды "Генерация ключевой пары"
    /// </summary>    
    public class GenerateKeyPairHandler : TokenCommandHandlerBase, ITokenCommandHandler
    {
        #region =================================================== FIELDS ==================================================

        
        /// <summary>
        /// Static logger shared by all instances; used for the DS PIN status debug line and the
        /// warning when the token service lacks ITokenService2.
        /// </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger(typeof (GenerateKeyPairHandler));
        /// <summary>
        /// Assigned once in the constructor and only read afterwards through SupportedCommandType.
        /// </summary>
        private readonly Type m_SupportedCommandType;

        #endregion ================================================ END OF FIELDS ==============================================


        #region ==================================================== .CTOR ==================================================
        
        [Trace]
        public GenerateKeyPairHandler()
        {
            m_SupportedCommandType = typeof(GenerateKeyPairCommand);
        }
        #endregion ================================================ END OF .CTOR ===============================================

        #region ==================================================== METHODS ==================================================

        [Trace]
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            var cmd = context.Command as GenerateKeyPairCommand;
            try
            {
                // Token lookup is inside the try, so a failure to find the token also comes back
                // as an error result.
                var token = GetToken(context.TokenService, context.CryptoService, cmd.TokenId);

                // Генерация ключевой пары
                ITokenKeyPair keyPair = null;
                // keyPairBackup stays null unless the backup branch runs; dsPinAppletName stays
                // null unless the DS PIN dialog ends with OK, and it drives IsDsPinWasSet in the
                // result.
                byte[] keyPairBackup = null;
                string dsPinAppletName = null;
                // The DS PIN step runs before generation, so a cancelled or failed PIN setup
                // aborts the command before any key is created.
                if (cmd.SetDsPinRequired == true) {
                    // The token service picks one applet ID from those on the token for
                    // cmd.ProviderId; a null or empty answer means no applet fits and leads to the
                    // priority-applet-not-found error below.
                    string priorityAppletId = context.TokenService.GetPriorityApplet(token.Applets.Select(a => a.AppletId).ToArray(), cmd.ProviderId);
                    if (string.IsNullOrEmpty(priorityAppletId) == false) {
                        // Matching ignores case, so an ID like "ab01" returned by the service
                        // still finds an applet reported as "AB01".
                        ITokenApplet tokenApplet = token.Applets.FirstOrDefault(a => a.AppletId.Equals(priorityAppletId, StringComparison.InvariantCultureIgnoreCase));
                        if (tokenApplet != null) {
                            var dsPinStatus = tokenApplet.GetDsPinStatus();
                            if (m_Logger.IsDebugEnabled == true) {
                                m_Logger.DebugFormat("DS PIN status: '{0}'", dsPinStatus == null ? "null" : dsPinStatus.IsSet.ToString());
                            }
                            // The dialog is shown only when the status is known and reports the
                            // PIN as not set; a null status or a PIN already set skips it, leaving
                            // dsPinAppletName null.
                            if ((dsPinStatus != null) && (dsPinStatus.IsSet == false)) {
                                // Setting the PIN goes through ITokenService2; without it the
                                // handler only logs a warning and continues to generation with no
                                // DS PIN set.
                                var tokenService2 = context.TokenService as ITokenService2;
                                if (tokenService2 != null) {
                                    var dsPolicy = tokenApplet.GetDsPinPolicy();

                                    var pinMessages = new PinDlgMessages();
                                    pinMessages.Caption = MelmeLin.Common.UI.Localization.Messages.PinDialog_SetDSPIN_Title;
                                    pinMessages.PinText = MelmeLin.Common.UI.Localization.Messages.PinDialog_DSPIN;
                                    pinMessages.PinConfirmText = MelmeLin.Common.UI.Localization.Messages.PinDialog_PinConfirmText;
                                    pinMessages.PinRequirementsFormat = MelmeLin.Common.UI.Localization.Messages.PinDialog_SetQualityRules_Requirements;
                                    pinMessages.PinRequirementsDefault = MelmeLin.Common.UI.Localization.Messages.PinDialog_SetQualityRules_DefinedByToken;
                                    pinMessages.PinReconfirm = MelmeLin.Common.UI.Localization.Messages.WIZ_PIN_RECONFIRM;
                                    pinMessages.IncorrectPin = MelmeLin.Common.UI.Localization.Messages.PinDialog_IncorrectDSPIN;

                                    // A single current-PIN field, the user PIN, is requested
                                    // alongside the new DS PIN; its text and empty-value message
                                    // come from the localized resources.
                                    var currentPinDescriptors = new List<CurrentPinDescriptor>()
                                    {
                                        new CurrentPinDescriptor()
                                        {
                                            Text = MelmeLin.Common.UI.Localization.Messages.PinDialog_UserPIN,
                                            EmptyValueMessage = MelmeLin.Common.UI.Localization.Messages.PinDialog_EmptyCurrentUserPIN,
                                        }
                                    };

                                    // On confirmation the dialog calls this callback with the
                                    // entered current PINs and the new PIN, and
                                    // SetOrChangeDsPinAction performs the set through
                                    // tokenService2.
                                    using(var dlg = new ChangePinDialog(pinMessages, currentPinDescriptors.ToArray(), tokenApplet.Label, tokenApplet, dsPolicy, 
                                        (d, currentPins, newPin) =>
                                        {
                                            DialogActions.SetOrChangeDsPinAction(d, token.TokenId, tokenApplet, currentPins, newPin, () => tokenService2);
                                        }))
                                    {
                                        dlg.Text = Aladdin.EMS.SyncExtension.Localization.Messages.GenKeyPair_DSPINSetting;
                                        // Only OK counts as success and records the applet's
                                        // display name; any other dialog result throws the
                                        // user-cancel error, which the catch below turns into an
                                        // error result.
                                        if (dlg.ShowDialog((IWin32Window)context.WindowHandle) == DialogResult.OK) {
                                            dsPinAppletName = tokenApplet.DisplayName;
                                        } else {
                                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_USER_CANCEL_DS_PIN_SET);
                                        } 
                                    }
                                } else {
                                    m_Logger.Warn("TokenService is not ITokenService2");
                                }
                            }
                        } else {
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND_BY_ID, priorityAppletId);
                        }
                    } else {
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_PRIORITY_APPLET_NOT_FOUND_BY_PROVIDER, cmd.ProviderId, token.ModelName);
                    }
                }

                // Three routes: with a backup, the export call returns the backup bytes protected
                // by BackupPassword; otherwise ICryptoService2 is used when available, and it is
                // the only route given AlgType and SetDsPinRequired; the last route passes
                // neither.
                if (cmd.CreateBackup) {
                    keyPair = context.CryptoService.GenerateKeyPairWithExport(token, cmd.ProviderId, cmd.KeySpec, cmd.KeySize, cmd.ContainerName, cmd.BackupPassword, out keyPairBackup);
                } else {
                    var cryptoService2 = context.CryptoService as ICryptoService2;
                    if (cryptoService2 != null) {
                        keyPair = cryptoService2.GenerateKeyPair(token, cmd.ProviderId, cmd.KeySpec, cmd.KeySize, cmd.ContainerName, cmd.AlgType, cmd.SetDsPinRequired);
                    } else {
                        keyPair = context.CryptoService.GenerateKeyPair(token, cmd.ProviderId, cmd.KeySpec, cmd.KeySize, cmd.ContainerName);
                    }
                }
                
                // The result echoes the command's connector, token, container and internal IDs;
                // IsDsPinWasSet is true only when a non-blank applet name was recorded after the
                // dialog.
                return new GenerateKeyPairCommandResult
                       {
                           ConnectorId = cmd.ConnectorId,
                           TokenId = cmd.TokenId,
                           ContainerName = cmd.ContainerName,
                           KeyId = keyPair.KeyId,
                           TokenObjectInternalId = cmd.TokenObjectInternalId,
                           KeyPairBackup = keyPairBackup,
                           KeyPairBackupPassword = cmd.BackupPassword,
                           IsDsPinWasSet = string.IsNullOrWhiteSpace(dsPinAppletName) == false,
                           DsPinAppletName = dsPinAppletName,
                       };
            }
            catch (Exception e)
            {
                // ExceptionID is filled only for EAPException; any other exception type leaves it
                // null and passes just its message.
                var eapException = e as EAPException;
                return new ErrorSyncCommandResult
                       {
                           Command = cmd,
                           ConnectorId = cmd.ConnectorId,
                           TokenId = cmd.TokenId,
                           TokenObjectInternalId = cmd.TokenObjectInternalId,
                           ErrorInfo = e.Message,
                           ExceptionID = eapException?.ID,
                       };
            }
        }

        #endregion ================================================ END OF METHODS ===============================================

        #region ==================================================== PROPERTIES ===============================================

        /// <summary>
        /// поддерживаемый классом тип команды
        /// </summary>
        public Type SupportedCommandType
        {
            // Returns the type stored in the constructor, GenerateKeyPairCommand.
            [Trace]
            get { return m_SupportedCommandType; }
        }
        #endregion ================================================ END OF PROPERTIES ============================================


    }
}
