/*
 * Declares what a token inventory dispatcher exposes: events that an implementer raises to report
 * extension info, token updates, background and refresh activity, update checks and connection
 * changes, plus the members callers use to queue commands, pause or resume monitoring, refresh,
 * and start update checks.
 */
using System;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.TokenInventory.EventDispatcher;
using MelmeLin.Transport;

namespace MelmeLin.Client.UI.TokenInventory.EventDispatcher
{
    public interface IEventDispatcher
    {
        #region Events

        event EventHandler<ExtensionInfoEventArgs> OnExtensionInfo;
        event EventHandler<TokensEventArgs> OnUpdateTokens;

        event EventHandler OnBackgroundActionStarted;
        event EventHandler OnBackgroundActionStopped;
        event EventHandler OnRefreshStarted;
        event EventHandler OnRefreshStopped;
        event EventHandler<TextEventArgs> OnTalRefreshError;
        event EventHandler OnTalRefreshSuccess;
        event EventHandler<UpdateInfoEventArgs> OnManualUpdateClient;
        event EventHandler OnManualUpdateClientCheckStarted;
        event EventHandler<ConnectedDisconnectedEventArgs> OnConnectedDisconnected;

        #endregion

        #region Command methods

        MetaToken[] Tokens { get; }
        void AddCommand(string code, string tokenId, object arg);
        ClientSettings GetClientSettings();
        void SuspendMonitoring();
        void ResumeMonitoring();
        /// <summary>
        /// When this is called through the interface, the default of false comes from this
        /// declaration, not from the implementing class's own default.
        /// </summary>
        void Refresh(bool turnOffLinkedTokens = false);
        void ManualRefresh();
        void AppStart();
        void CloseSession();
        void ManualUpdateClient();
        IClientCommand CurrentExecutingCommand { get; }
        void RefreshClientSettings();
        void DoManualUpdateCheck();
        void DoRegularUpdateCheck();
        /// <summary>
        /// It has a setter, so any caller holding this interface can change the connection flag
        /// directly.
        /// </summary>
        bool ConnectedToServer { get; set; }

        #endregion
    }

}
