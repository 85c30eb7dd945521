/*
 * Builds the context menu entries shown for one token and turns clicks on them into commands
 * passed to a callback. Initialize stores the callback, and MenuItems then creates the entries,
 * works out which are enabled from the token's connection, server state, link, applet flags and
 * client profile settings, and returns them in display order. Each entry carries its target in
 * Tag: a token id string for token-level actions, or a command object holding token and applet ids
 * for per-applet actions. The click handlers read that Tag back and pass a command code with those
 * ids to the stored callback, so Initialize must have run before any entry is clicked.
 */
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common.Crypto;
using MelmeLin.Transport;
using Aladdin.EMS.Client.UI.Localization;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Entities;

using log4net;
namespace Aladdin.EMS.Client.UI
{
    /// <summary>
    /// Holds no per-token state; each MenuItems call builds a fresh set of entries, and only the
    /// callback field survives between calls.
    /// </summary>
    [Trace]
    public class ClientSTSUiTokenControlMenuExtension : IClientSTSUiTokenControlMenuExtension
    {
        /// <summary>
        /// The callback stored by Initialize and invoked by every click handler with a command
        /// code, a token id and either an applet id or null. It stays null until Initialize runs.
        /// </summary>
        private Action<string, string, object> m_AddCommand;

        // Write to log
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ClientSTSUiTokenControlMenuExtension).Name);

        /// <summary>
        /// Must be called before the menu entries can be clicked, since no handler works without
        /// the stored callback.
        /// </summary>
        [Trace]
        public void Initialize(Action<string, string, object> AddCommand)
        {
            Helpers.CheckNull(AddCommand, "AddCommand callback");

            // Overwrites any earlier callback, so a second call redirects all later clicks.
            m_AddCommand = AddCommand;
        }

        /// <summary>
        /// Returns the entries for one token; the array depends on the kind of token: OTP tokens
        /// get at most the block entry, card readers get only the assign entry, and other tokens
        /// get the full list with per-applet entries.
        /// </summary>
        [Trace]
        public ToolStripItem[] MenuItems(MetaToken token, ClientSettings clientSettings)
        {
            // Top-level entries store this id string as their Tag, which ExtractSenderTagAsString
            // later reads back in the token-level handlers.
            string tokenId = token.TokenId;

            List<ToolStripItem> p = new List<ToolStripItem>();

            // Enroll Certificate menu item --
            ToolStripMenuItem m_enroll = new ToolStripMenuItem(Resources.ControlMenuExtension_DoMsg,
                null, OnEnroll) { Tag = tokenId };

            // Sync Token menu item --
            ToolStripMenuItem m_sync = new ToolStripMenuItem(Resources.ControlMenuExtension_SyncMsg,
                null, OnSync) { Tag = tokenId };

            // Unlock Token (temporary block)
            ToolStripMenuItem m_temporaryBlock = new ToolStripMenuItem(Resources.ControlMenuExtension_UnlockMsg,
               null, OnTemporaryBlock) { Tag = tokenId };

            // Lose Token menu item --
            ToolStripMenuItem m_revoke = new ToolStripMenuItem(Resources.ControlMenuExtension_RevokeMsg,
               null, OnRevoke) { Tag = tokenId };

            // Replace Token menu item --
            ToolStripMenuItem m_replace = new ToolStripMenuItem(Resources.ControlMenuExtension_Replace,
               null, OnReplace) { Tag = tokenId };

            ToolStripMenuItem m_assignCardReader = new ToolStripMenuItem(Resources.ControlMenuExtension_AssignMsg,
               null, OnAssignCardReader) { Tag = tokenId };

            // Collects the per-applet entries. Each applet adds exactly one change-PIN entry,
            // exactly one unlock entry (button or PUK) and at most one DS PIN entry.
            List<ToolStripItem> authtMenuItems = new List<ToolStripItem>();
            foreach (var applet in token.Applets)
            {
                // An unknown lock state counts as unlocked and an unknown ContainsPin counts as
                // false, so missing data disables the change-PIN entry rather than enabling it.
                bool userIsLocked = applet.UserIsLocked.GetValueOrDefault(false);
                // Kept nullable because the set/change choice below distinguishes "not set" from
                // "unknown".
                bool? dsPinIsSet = applet.DsPinIsSet;
                bool dsPinIsLocked = applet.DsPinIsLocked.GetValueOrDefault(false);
                bool containsPin = applet.ContainsPin.GetValueOrDefault(false);

                // Change User PIN menu item --
                ToolStripMenuItem m_changeUserPIN = new ToolStripMenuItem(
                    string.Format(Resources.ControlMenuExtension_ChangeUserPINPattern, applet.DisplayName),
                    null, OnChangeUserPIN)
                {
                    Tag = new ChangeUserPINTokenCommand() { AppletId = applet.AppletId, TokenId = tokenId },
                    Enabled = (token.ConnectedState == TokenClientState.Online && !userIsLocked) && containsPin && (applet.SupportAuth || !applet.SupportContainerAuth),
                };

                authtMenuItems.Add(m_changeUserPIN);

                if(applet.SupportDSPin)
                {
                    // When DsPinIsSet is null the applet falls to the Set branch, but that entry's
                    // Enabled also requires HasValue, so it is listed greyed out.
                    if (dsPinIsSet.HasValue && dsPinIsSet.Value)
                    {
                        // Change DsPIN menu item --
                        ToolStripMenuItem m_changeDsPIN = new ToolStripMenuItem(
                            string.Format(Resources.ControlMenuExtension_ChangeDSPINPattern, applet.DisplayName),
                            null, OnSetOrChangeDSPIN)
                        {
                            Tag = new SetOrChangeDSPINTokenCommand() { AppletId = applet.AppletId, TokenId = tokenId },
                            Enabled = token.ConnectedState == TokenClientState.Online && !userIsLocked && !dsPinIsLocked && dsPinIsSet.HasValue && dsPinIsSet.Value,
                        };

                        authtMenuItems.Add(m_changeDsPIN);
                    }
                    else
                    {
                        // Set DsPIN menu item --
                        ToolStripMenuItem m_setDsPIN = new ToolStripMenuItem(
                            string.Format(Resources.ControlMenuExtension_SetDSPINPattern, applet.DisplayName),
                            null, OnSetOrChangeDSPIN)
                        {
                            Tag = new SetOrChangeDSPINTokenCommand() { AppletId = applet.AppletId, TokenId = tokenId },
                            Enabled = token.ConnectedState == TokenClientState.Online && !userIsLocked && !dsPinIsLocked && dsPinIsSet.HasValue && !dsPinIsSet.Value,
                        };

                        authtMenuItems.Add(m_setDsPIN);
                    }
                }

                // Applets without PUK support get an unlock-by-button entry; applets with it get a
                // PUK unlock entry instead, never both.
                if(!applet.SupportPuk)
                {
                    // Usual unlock by button
                    // Unlock Token menu item --
                    ToolStripMenuItem m_crUnlock = new ToolStripMenuItem(
                        string.Format(Resources.ControlMenuExtension_UnlockPattern, applet.DisplayName),
                        null, OnCrUnlock)
                    {
                        Tag = new UnlockTokenCommand() { AppletId = applet.AppletId, TokenId = tokenId },
                        Enabled = token.ConnectedState == TokenClientState.Online & userIsLocked && applet.SupportCR,
                    };

                    authtMenuItems.Add(m_crUnlock);
                }
                else
                {
                    // Unlock by PUK
                    ToolStripMenuItem m_unlockPUK = new ToolStripMenuItem(string.Format((dsPinIsLocked && !userIsLocked) ? 
                        Resources.ControlMenuExtension_UnlockDsPinPattern : 
                        Resources.ControlMenuExtension_UnlockPattern, applet.DisplayName), null, OnPUKUnlock)
                    {
                        // Enabled when online, either PIN is locked and the profile allows
                        // physical unlock; one PUK entry covers both lock cases.
                        Tag = new UnlockByPUKTokenCommand() { AppletId = applet.AppletId, TokenId = tokenId },
                        Enabled = token.ConnectedState == TokenClientState.Online && (userIsLocked || dsPinIsLocked) && clientSettings.ClientProfileSettings.EnablePhysicalUnlock,
                    };

                    authtMenuItems.Add(m_unlockPUK);
                }
            }

            // All top-level entries start disabled and the branches below only switch individual
            // ones on, so any state not handled leaves them greyed out.
            m_temporaryBlock.Enabled = false;
            m_revoke.Enabled = false;
            m_replace.Enabled = false;
            m_sync.Enabled = false;
            m_enroll.Enabled = false;
            m_assignCardReader.Enabled = false;

            // OTP tokens get no per-applet entries at all; if the block conditions fail, the
            // returned array is empty.
            if (token.IsOtpToken)
            {
                // OTP token lock
                if (token.ServerToken.State == TokenStateMask.InUsage && clientSettings.ClientProfileSettings.EnableLock)
                {
                    m_temporaryBlock.Enabled = true;
                    p.Add(m_temporaryBlock);
                }
            }
            else if (!token.IsCardReader)
            {
                // Enrol, sync, block, loss and replace can only be enabled while the server is
                // reached (DoCommand refuses them otherwise). Without it they are listed greyed out.
                if (token.ConnectedState == TokenClientState.Online)
                {
                    // Without a server object nothing is enabled except enrolment when a TAL
                    // object exists.
                    if (token.HasServerObject)
                    {
                        // Server object but no TAL object: only block, loss report and replace can
                        // be enabled, sync and enrol stay off, and the per-applet entries keep
                        // their first-pass values.
                        if (!token.HasTalObject)
                        {
                            switch (token.ServerToken.State)
                            {
                                // lock token (active)
                                case TokenStateMask.InUsage:
                                    // Block, loss report and replace all require the token to be
                                    // linked; unlinked tokens in use keep them disabled.
                                    if (token.Linked)
                                    {
                                        m_temporaryBlock.Enabled = clientSettings.ClientProfileSettings.EnableLock;
                                        m_revoke.Enabled = clientSettings.ClientProfileSettings.EnableDamageLossReport;
                                        m_replace.Enabled = clientSettings.ClientProfileSettings.EnableReplace;
                                    }
                                    break;
                                // A locked token can still be reported lost or replaced, but not
                                // blocked again.
                                case TokenStateMask.Locked:
                                    if (token.Linked)
                                    {
                                        m_revoke.Enabled = clientSettings.ClientProfileSettings.EnableDamageLossReport;
                                        m_replace.Enabled = clientSettings.ClientProfileSettings.EnableReplace;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            switch (token.ServerToken.State)
                            {
                                // Unknown and Registered states each consult their own
                                // self-publish setting; either of the two allowing values enables
                                // enrolment, and Linked is not required here.
                                case TokenStateMask.Unknown:
                                    m_enroll.Enabled = clientSettings.ClientProfileSettings.SelfPublishNotRegistered == SelfEnrollTypes.AllowSelfEnrollAndRequest
                                        || clientSettings.ClientProfileSettings.SelfPublishNotRegistered == SelfEnrollTypes.Enable;
                                    break;
                                case TokenStateMask.Registered:
                                    m_enroll.Enabled = clientSettings.ClientProfileSettings.SelfPublishRegistered == SelfEnrollTypes.AllowSelfEnrollAndRequest
                                        || clientSettings.ClientProfileSettings.SelfPublishRegistered == SelfEnrollTypes.Enable;
                                    break;
                                // enroll token
                                case TokenStateMask.Assigned:
                                    // Unlike the Unknown and Registered cases, enrolment of an
                                    // assigned token also needs the token to be linked.
                                    if (token.Linked)
                                    {
                                        m_enroll.Enabled = clientSettings.ClientProfileSettings.SelfPublishAssigned == SelfEnrollTypes.AllowSelfEnrollAndRequest
                                            || clientSettings.ClientProfileSettings.SelfPublishAssigned == SelfEnrollTypes.Enable;
                                    }
                                    break;
                                // lock token (active)
                                case TokenStateMask.InUsage:
                                    if (token.Linked)
                                    {
                                        m_temporaryBlock.Enabled = clientSettings.ClientProfileSettings.EnableLock;
                                        m_revoke.Enabled = clientSettings.ClientProfileSettings.EnableDamageLossReport;
                                        m_replace.Enabled = clientSettings.ClientProfileSettings.EnableReplace;
                                        // Sync has no profile switch for tokens in use; it is on
                                        // whenever the token is linked.
                                        m_sync.Enabled = true;

                                        // This loop recomputes the applet items above. The
                                        // rules are not the same as above: unlock by button also
                                        // needs EnablePhysicalUnlock, and the DS PIN item ignores
                                        // whether the DS PIN is already set.
                                        foreach (ToolStripItem item in authtMenuItems)
                                        {
                                            // Every per-applet entry's Tag is exactly one of the
                                            // four command types, so exactly one of the four casts
                                            // below succeeds for each entry.
                                            ChangeUserPINTokenCommand changeUserPINCommand = item.Tag as ChangeUserPINTokenCommand;
                                            if (changeUserPINCommand != null)
                                            {
                                                Logger.DebugFormat("Inspecting the item {0}", item.Text);
                                                // Matches case-insensitively against the same applet
                                                // list the entries were built from, so First finds
                                                // the applet as long as that list is unchanged; the
                                                // online check is not repeated because this branch
                                                // only runs when online.
                                                TokenAppletInfo applet = token.Applets.First(a => string.Equals(a.AppletId, changeUserPINCommand.AppletId, StringComparison.InvariantCultureIgnoreCase));
                                                Logger.DebugFormat("Item applet found {0} ({1})", applet.DisplayName, applet.AppletId);
                                                bool? userIsLocked = applet.UserIsLocked;
                                                bool? containsPin = applet.ContainsPin;
                                                Logger.DebugFormat("Applet userisLocked has value: {0}", userIsLocked.HasValue);
                                                Logger.DebugFormat("Applet containsPin has value: {0}", containsPin.HasValue);
                                                item.Enabled = !userIsLocked.GetValueOrDefault(false) && containsPin.GetValueOrDefault(false) && (applet.SupportAuth || !applet.SupportContainerAuth);
                                                Logger.DebugFormat("Result enable status for ChangeUserPINTokenCommand: {0}", item.Enabled);
                                            }

                                            SetOrChangeDSPINTokenCommand setOrChangeDSPINTokenCommand = item.Tag as SetOrChangeDSPINTokenCommand;
                                            if (setOrChangeDSPINTokenCommand != null)
                                            {
                                                Logger.DebugFormat("Inspecting the item {0}", item.Text);
                                                TokenAppletInfo applet = token.Applets.First(a => string.Equals(a.AppletId, setOrChangeDSPINTokenCommand.AppletId, StringComparison.InvariantCultureIgnoreCase));
                                                Logger.DebugFormat("Item applet found {0} ({1})", applet.DisplayName, applet.AppletId);
                                                bool? userIsLocked = applet.UserIsLocked;
                                                bool? dsPinIsLocked = applet.DsPinIsLocked;
                                                Logger.DebugFormat("Applet userisLocked has value: {0}", userIsLocked.HasValue);
                                                // For example, an applet with SupportDSPin true
                                                // whose user PIN and DS PIN are both unlocked gets
                                                // its Set or Change entry enabled here regardless of
                                                // its first-pass value.
                                                item.Enabled = applet.SupportDSPin && !userIsLocked.GetValueOrDefault(false) && !dsPinIsLocked.GetValueOrDefault(false);
                                                Logger.DebugFormat("Result enable status for SetOrChangeDSPINTokenCommand: {0}", item.Enabled);
                                            }

                                            UnlockTokenCommand unlockCommand = item.Tag as UnlockTokenCommand;
                                            if (unlockCommand != null)
                                            {
                                                Logger.DebugFormat("Inspecting the item {0}", item.Text);
                                                TokenAppletInfo applet = token.Applets.First(a => string.Equals(a.AppletId, unlockCommand.AppletId, StringComparison.InvariantCultureIgnoreCase));
                                                Logger.DebugFormat("Item applet found {0} ({1})", applet.DisplayName, applet.AppletId);
                                                bool? userIsLocked = applet.UserIsLocked;
                                                Logger.DebugFormat("Applet userisLocked has value: {0}", userIsLocked.HasValue);
                                                if (userIsLocked.HasValue)
                                                    Logger.DebugFormat("Applet userisLocked value: {0}", userIsLocked.Value);
                                                Logger.DebugFormat("Client profile EnablePhysicalUnlock: {0}", clientSettings.ClientProfileSettings.EnablePhysicalUnlock);
                                                // A user-locked applet with CR support stays
                                                // disabled when the profile turns off physical
                                                // unlock.
                                                item.Enabled = userIsLocked.GetValueOrDefault(false) && applet.SupportCR && clientSettings.ClientProfileSettings.EnablePhysicalUnlock;
                                                Logger.DebugFormat("Result enable status for UnlockTokenCommand: {0}", item.Enabled);
                                            }

                                            UnlockByPUKTokenCommand unlockByPUKCommand = item.Tag as UnlockByPUKTokenCommand;
                                            if (unlockByPUKCommand != null)
                                            {
                                                Logger.DebugFormat("Inspecting the item {0}", item.Text);
                                                TokenAppletInfo applet = token.Applets.First(a => string.Equals(a.AppletId, unlockByPUKCommand.AppletId, StringComparison.InvariantCultureIgnoreCase));
                                                Logger.DebugFormat("Item applet found {0} ({1})", applet.DisplayName, applet.AppletId);
                                                bool? userIsLocked = applet.UserIsLocked;
                                                bool? dsPinIsLocked = applet.DsPinIsLocked;
                                                Logger.DebugFormat("Applet userisLocked has value: {0}", userIsLocked.HasValue);
                                                if (userIsLocked.HasValue)
                                                    Logger.DebugFormat("Applet userisLocked value: {0}", userIsLocked.Value);
                                                Logger.DebugFormat("Applet dsPinIsLocked has value: {0}", dsPinIsLocked.HasValue);
                                                if (dsPinIsLocked.HasValue)
                                                    Logger.DebugFormat("Applet dsPinIsLocked value: {0}", dsPinIsLocked.Value);
                                                Logger.DebugFormat("Client profile EnablePhysicalUnlock: {0}", clientSettings.ClientProfileSettings.EnablePhysicalUnlock);
                                                Logger.DebugFormat("Applet use PUK: {0}", applet.SupportPuk);
                                                // Either lock suffices, as in the first pass, but
                                                // the profile switch and PUK support must both hold.
                                                item.Enabled = (userIsLocked.GetValueOrDefault(false) || dsPinIsLocked.GetValueOrDefault(false)) && clientSettings.ClientProfileSettings.EnablePhysicalUnlock && applet.SupportPuk;
                                                Logger.DebugFormat("Result enable status for UnlockByPUKTokenCommand: {0}", item.Enabled);
                                            }
                                        }
                                    }
                                    break;
                                // Linked locked tokens may be synced only when the profile allows
                                // syncing locked tokens.
                                case TokenStateMask.Locked:
                                    if (token.Linked)
                                    {
                                        m_revoke.Enabled = clientSettings.ClientProfileSettings.EnableDamageLossReport;
                                        m_replace.Enabled = clientSettings.ClientProfileSettings.EnableReplace;
                                        m_sync.Enabled = clientSettings.ClientProfileSettings.EnableSyncForLockedToken;
                                    }
                                    break;
                                case TokenStateMask.Revoked:
                                    // Revoked tokens need no other switch than the profile setting
                                    // and the link.
                                    m_sync.Enabled = clientSettings.ClientProfileSettings.EnableSyncForRevokedToken && token.Linked;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else if (token.HasTalObject)
                    {
                        // Uses the same not-registered setting as the Unknown server state, since
                        // the server has no record of this token.
                        m_enroll.Enabled = clientSettings.ClientProfileSettings.SelfPublishNotRegistered == SelfEnrollTypes.AllowSelfEnrollAndRequest
                            || clientSettings.ClientProfileSettings.SelfPublishNotRegistered == SelfEnrollTypes.Enable;
                    }
                }

                // Runs whether or not the token is online; a null HasBioAuth is treated as no
                // biometric authentication.
                if (token.HasBioAuth.HasValue && token.HasBioAuth.Value)
                {
                    m_enroll.Enabled = false;
                    m_replace.Enabled = false;


                    // Only unlock-by-button entries of biometric applets are turned off;
                    // change-PIN, DS PIN and PUK entries keep their state, and a null from
                    // IsBioApplet counts as not biometric.
                    authtMenuItems.ForEach(i => 
                    {
                        UnlockTokenCommand unlockCommand = i.Tag as UnlockTokenCommand;
                        if(unlockCommand != null)
                        {
                            if (token.IsBioApplet(unlockCommand.AppletId).GetValueOrDefault(false))
                                i.Enabled = false;
                        }
                    });
                }

                // Display order is enrol, sync, separator, block, per-applet entries, separator,
                // loss report, replace; disabled entries are still listed.
                p.Add(m_enroll);
                p.Add(m_sync);
                p.Add(new ToolStripSeparator());
                p.Add(m_temporaryBlock);
                p.AddRange(authtMenuItems);
                p.Add(new ToolStripSeparator());
                p.Add(m_revoke);
                p.Add(m_replace);
            }
            else
            {
                // An unregistered reader uses the not-registered setting; either allowing value
                // enables assignment.
                if(token.ServerToken == null)
                {
                    if (clientSettings.ClientProfileSettings.SelfAssignmentNotRegisteredReaders == SelfEnrollTypes.AllowSelfEnrollAndRequest 
                        || clientSettings.ClientProfileSettings.SelfAssignmentNotRegisteredReaders == SelfEnrollTypes.Enable)
                        m_assignCardReader.Enabled = true;
                }

                // A reader known to the server can be assigned only while Registered; any other
                // state leaves the entry disabled.
                if (token.ServerToken != null)
                {
                    if (token.ServerToken.State == TokenStateMask.Registered)
                    {
                        if(clientSettings.ClientProfileSettings.SelfAssignmentRegisteredReaders == SelfEnrollTypes.AllowSelfEnrollAndRequest
                            || clientSettings.ClientProfileSettings.SelfAssignmentRegisteredReaders == SelfEnrollTypes.Enable)
                            m_assignCardReader.Enabled = true;
                    }
                }

                p.Add(m_assignCardReader);
            }

            return p.ToArray();
        }

        /// <summary>
        /// Returns null when the sender is not a menu item, has no Tag, or its Tag is not of type
        /// T; callers rely on entries built by MenuItems to get a non-null value.
        /// </summary>
        private T ExtractSenderTagOfType<T>(object sender) where T : class
        {
            ToolStripMenuItem menu = sender as ToolStripMenuItem;
            if (menu == null)
                return default(T);

            if (menu.Tag == null)
                return default(T);

            return menu.Tag as T;
        }

        /// <summary>
        /// Token-level entries carry the token id string in Tag, so this yields that id for them.
        /// </summary>
        private string ExtractSenderTagAsString(object sender)
        {
            return ExtractSenderTagOfType<string>(sender);
        }

        [Trace]
        private void OnChangeUserPIN(object sender, EventArgs e)
        {
            // The handlers below pass a null applet id for token-level actions and the Tag's
            // applet id for per-applet ones; this one expects the Tag set on a change-PIN entry.
            ChangeUserPINTokenCommand cmd = ExtractSenderTagOfType<ChangeUserPINTokenCommand>(sender);
            m_AddCommand(CommandCodes.CHANGE_USER_PIN, cmd.TokenId, cmd.AppletId);
        }

        [Trace]
        private void OnSetOrChangeDSPIN(object sender, EventArgs e)
        {
            // The Set and Change DS PIN entries share this handler and one command code; whether
            // to set or change is not decided here.
            SetOrChangeDSPINTokenCommand cmd = ExtractSenderTagOfType<SetOrChangeDSPINTokenCommand>(sender);
            m_AddCommand(CommandCodes.SET_OR_CHANGE_DS_PIN, cmd.TokenId, cmd.AppletId);
        }

        [Trace]
        private void OnCrUnlock(object sender, EventArgs e)
        {
            // Only unlock-by-button entries carry an UnlockTokenCommand, so this handler is
            // reached from applets without PUK support.
            UnlockTokenCommand cmd = ExtractSenderTagOfType<UnlockTokenCommand>(sender);
            m_AddCommand(CommandCodes.CR, cmd.TokenId, cmd.AppletId);
        }

        [Trace]
        private void OnPUKUnlock(object sender, EventArgs e)
        {
            // Sends the same command whether the label showed the user PIN or the DS PIN unlock
            // text.
            UnlockByPUKTokenCommand cmd = ExtractSenderTagOfType<UnlockByPUKTokenCommand>(sender);
            m_AddCommand(CommandCodes.UNLOCK_BY_PUK, cmd.TokenId, cmd.AppletId);
        }

        [Trace]
        private void OnEnroll(object sender, EventArgs e)
        {
            // Enrolment targets the whole token, so no applet id is passed.
            m_AddCommand(CommandCodes.MANUAL_ENROLL, ExtractSenderTagAsString(sender), null);
        }

        [Trace]
        private void OnAssignCardReader(object sender, EventArgs e)
        {
            // Reaches here only from the card reader branch, whose entry is tagged with the
            // reader's token id.
            m_AddCommand(CommandCodes.MANUAL_ASSIGN_CARD_READER, ExtractSenderTagAsString(sender), null);
        }

        [Trace]
        private void OnSync(object sender, System.EventArgs e)
        {
            // The same command is sent whether sync was enabled for a token in use, locked or
            // revoked.
            m_AddCommand(CommandCodes.SYNC, ExtractSenderTagAsString(sender), null);
        }

        [Trace]
        private void OnReplace(object sender, System.EventArgs e)
        {
            // Like the other token-level handlers, passes only the token id string from the
            // entry's Tag.
            m_AddCommand(CommandCodes.REPLACE, ExtractSenderTagAsString(sender), null);
        }

        [Trace]
        private void OnRevoke(object sender, System.EventArgs e)
        {
            // Sent from the loss report entry, which is enabled only for linked tokens in use or
            // locked, or for revoked ones.
            m_AddCommand(CommandCodes.REVOKE, ExtractSenderTagAsString(sender), null);
        }

        [Trace]
        private void OnTemporaryBlock(object sender, System.EventArgs eventArgs)
        {
            // Used by both the OTP block entry and the block entry of other tokens.
            m_AddCommand(CommandCodes.TEMPORARY_BLOCK, ExtractSenderTagAsString(sender), null);
        }
    }
}
