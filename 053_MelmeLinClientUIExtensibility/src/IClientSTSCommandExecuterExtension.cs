/*
 * Contract for a plug-in that executes token commands. The host hands it its services through
 * Initialize and passes tokens to the Add, Remove and Check methods. The extension reports state
 * changes, sync reports, timer settings, token updates and new commands back through its events.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Client.ControlRemoteClient;
using MelmeLin.Client.UI.Extensibility.SessionManager;
using MelmeLin.Transport;

namespace MelmeLin.Client.UI.Extensibility
{

    /// <summary>
    /// Расширение для выполнение комаднд
    /// </summary>
    public interface IClientSTSCommandExecuterExtension
    {
        
        /// <summary>
        /// Settings arrive as a delegate, so each call returns whatever settings the host supplies
        /// at that moment.
        /// </summary>
        void Initialize(ControlClient controlclient, IClientManager clientManager, 
            Func<ClientSettings> getSettings, 
            IWin32Window main,
            ITokenService tokenService,
            ICryptoService cryptoService);
        event EventHandler<ExtensionInfoEventArgs> OnStateChanged;
        event EventHandler OnRefreshTokens;
        event EventHandler<SyncReportEventArgs> OnSyncReportArrived;
        event EventHandler<TimerSettingsEventArgs> OnSetTimerRefreshSettings;
        event EventHandler<TokenUpdateEventArgs> OnTokenUpdate;
        /// <summary>
        /// Lets the extension queue a further command with the host instead of running it itself.
        /// </summary>
        event EventHandler<CommandEventArgs> OnAddCommand;

        /// <summary>
        /// Действия после подключения \ отключения сессии
        /// </summary>
        /// <param name="currentState"></param>
        void SessionStateChanged(ESessionState currentState);

        /// <summary>
        /// Медот для получения пользователя.
        /// </summary>
        Func<string> GetAuthUserExteranlId { get; set; }

        /// <summary>
        /// Runs one command, identified by its code, on a token; the correlation id ties together
        /// the work done for that command.
        /// </summary>
        void DoCommand(MetaToken token, string commandCode, ECommandSource source, object arg, string correaltionId);
        void AddTokenCommand(MetaToken token, ECommandSource source, ClientSettings clientSettings);
        void RemoveTokenCommand(MetaToken token, ECommandSource source, ClientSettings clientSettings);
        void CheckTokensForSync(MetaToken[] tokens, ECommandSource source, ClientSettings clientSettings);
        void CheckTokensForEnroll(MetaToken[] tokens, ECommandSource source, ClientSettings clientSettings);
        void CheckCardReadersForAssign(MetaToken[] tokens, ECommandSource source, ClientSettings clientSettings);
        void CheckTokensForChangeAppletCredentials(MetaToken[] tokens, ECommandSource source, ClientSettings clientSettings);
    }
}
