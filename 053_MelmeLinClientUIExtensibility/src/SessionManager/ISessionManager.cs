using System;
using MelmeLin.Transport.STS;

namespace MelmeLin.Client.UI.Extensibility.SessionManager
{
    /// <summary>
    /// Runs as a monitored thread and owns the user's session state.
    /// </summary>
    public interface ISessionManager : IThreadMonitor
    {
        StsAuthenticateInfo AuthenticateInfo { get; }
        ESessionState Session { get; }

        /// <summary>
        /// Сигнал для открытия сессии.
        /// </summary>
        void NeedOpenSession(EOpenSessionReason reason);
        /// <summary>
        /// Закроем сессиию независимо от токена
        /// </summary>
        void NeedCloseSession();

        /// <summary>
        /// Является ли это устройство, вызывающим закрытие сессии.
        /// </summary>
        /// <returns></returns>
        bool IsNeedCloseSessionOnDeviceDisconnected(string tokenId);

        /// <summary>
        /// Events for state changes and errors, session disabled or enabled, notifications, and
        /// auth dialog state.
        /// </summary>
        event EventHandler<SessionStateErrorArgs> OnSessionStateChanged;
        event EventHandler OnSessionDisabled;
        event EventHandler<SessionCurrentStateEventArgs> OnSessionEnabled;
        event EventHandler<SessionNotifyEventArgs> OnSessionNotify;
        event EventHandler<AuthDialogStateEventArgs> OnAuthDialogStateChanged;
    }
}
