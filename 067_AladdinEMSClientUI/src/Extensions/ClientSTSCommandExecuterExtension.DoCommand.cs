/*
 * Routes a command code for a token to the matching operation of this partial class, and exposes
 * four events and a delegate property backed by the fields bi through bm. DoCommand logs the
 * request, checks the server connection, then runs each recognised command inside
 * DoWithoutUpdateNotification. An unrecognised code raises OnStateChanged with an informational
 * tooltip message instead.
 */
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common;
using MelmeLin.Client.Interfaces;
using MelmeLin.Client.UI;
using System;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using Unity;

using Aladdin.EMS.Client.UI.Localization;
using ClientSTSCommand = MelmeLin.Client.UI.Extensibility.IClientSTSCommandExecuterExtension;
using System.Security.Cryptography.X509Certificates;

namespace Aladdin.EMS.Client.UI.Extensions
{
	/// <summary>
	/// Extension for command execution
	/// </summary>
	public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
	{
		#region Events

		/// <summary>
		/// Each event combines and removes delegates on its own field, so subscribing one handler
		/// twice adds it twice and each removal drops one copy.
		/// </summary>
		public event EventHandler<CommandEventArgs> OnAddCommand
		{
			add { bi += value; }
			remove { bi -= value; }
		}
		public event EventHandler<TimerSettingsEventArgs> OnSetTimerRefreshSettings
		{
			add { bj += value; }
			remove { bj -= value; }
		}
		public event EventHandler OnFastRefreshTimeout
		{
			add { bk += value; }
			remove { bk -= value; }
		}
        public event EventHandler OnNormalRefreshTimeout
		{
			add { bl += value; }
			remove { bl -= value; }
		}

        #endregion

        /// <summary>
        /// Stores the supplied delegate in bm as given; nothing in this method set calls it.
        /// </summary>
        public Func<String> GetAuthUserExteranlId
        {
            get
            {
                return bm;
            }
            set
            {
                bm = value;
            }
        }

		/// <summary>
		/// Command dispatcher
		/// </summary>
		/// <param name="token"><see cref="MetaToken"/></param>
		/// <param name="commandCode">Requested command</param>
		/// <param name="source">An event source</param>
		/// <param name="arg">An event argument</param>
		/// <param name="correlationId">A correlation identificator</param>
		public void DoCommand(MetaToken token, string commandCode, ECommandSource source, object arg, string correlationId)
		{
			// token.TokenId is read before any other step, so a null token throws here, before the
			// server check.
			Logger.DebugFormat("DoCommand: {0}, Token: {1}", commandCode, token.TokenId);
			// проверка доступности сервера
			ValidateServerConnection(token, commandCode);

			// Codes are compared with string equality, which is ordinal and case-sensitive, so a
			// code differing only in case reaches the final else branch; the server check above
			// has already run for every code.
			if (commandCode == CommandCodes.TEMPORARY_BLOCK)
				DoWithoutUpdateNotification(() =>
					{
						LockToken(token);
					});
			else if (commandCode == CommandCodes.REVOKE)
				DoWithoutUpdateNotification(() =>
					{
						RevokeToken(token);
					});
			else if (commandCode == CommandCodes.SYNC)
				DoWithoutUpdateNotification(() =>
					{
						// Sync is the one command that receives the event source and correlation
						// id; the others get the token and at most arg.
						SyncToken(token, source, correlationId);
					});
			else if (commandCode == CommandCodes.MANUAL_ENROLL)
				DoWithoutUpdateNotification(() =>
				{
					EnrollTokenManual(token);
				});
			else if (commandCode == CommandCodes.AUTO_ENROLL)
				DoWithoutUpdateNotification(() =>
					{
						EnrollToken(token);
					});
			else if (commandCode == CommandCodes.CR)
				DoWithoutUpdateNotification(() =>
					{
						// arg is passed on as an untyped object, so each PIN, PUK and challenge
						// handler interprets it itself.
						ChallengeResponse(token, arg);
					});
			else if (commandCode == CommandCodes.UNLOCK_BY_PUK)
				DoWithoutUpdateNotification(() =>
					{
						UnlockByPUK(token, arg);
					});
			else if (commandCode == CommandCodes.CHANGE_USER_PIN)
				DoWithoutUpdateNotification(() =>
					{
						ChangeUserPIN(token, arg);
					});
			else if (commandCode == CommandCodes.SET_OR_CHANGE_DS_PIN)
				DoWithoutUpdateNotification(() =>
					{
						SetOrChangeDSPIN(token, arg);
					});
			else if (commandCode == CommandCodes.REPLACE)
				DoWithoutUpdateNotification(() =>
					{
						ReplaceToken(token);
					});
			else if (commandCode == CommandCodes.CHANGE_TOKEN_CREDENTIALS)
				DoWithoutUpdateNotification(() =>
				{
					ChangeTokenCredentials(token);
				});
            else if (commandCode == CommandCodes.MANUAL_ASSIGN_CARD_READER)
                DoWithoutUpdateNotification(() =>
                {
                    AssignCardReaderManual(token);
                });
            else if (commandCode == CommandCodes.AUTO_REGISTER_CARD_READER)
                DoWithoutUpdateNotification(() =>
                {
                    // Both card-reader auto commands share AssignCardReader, with true for
                    // registering and false for assigning.
                    AssignCardReader(token, true);
                });
            else if (commandCode == CommandCodes.AUTO_ASSIGN_CARD_READER)
                DoWithoutUpdateNotification(() =>
                {
                    AssignCardReader(token,false);
                });
			else
			{
				// The message template receives the command code as its first argument and the
				// token id as its second.
				Helpers.RaiseEventAsyncAndSafe(OnStateChanged, this, new ExtensionInfoEventArgs
					{
						Text = String.Format(Resources.ExecuterExtension_DoCommandPattern, commandCode, token.TokenId),
						Icon = ToolTipIcon.Info
					});
			}
		}
	}
}
