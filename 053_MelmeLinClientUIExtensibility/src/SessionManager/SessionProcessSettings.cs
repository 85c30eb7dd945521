using MelmeLin.Client.Interfaces;

namespace MelmeLin.Client.UI.Extensibility.SessionManager
{
    /// <summary>
    /// Reason is set at construction; Arg stays null unless a caller assigns it afterwards.
    /// </summary>
    internal class NeedOpenSessionInfo
    {
        public EOpenSessionReason Reason;
        public string Arg;

        public NeedOpenSessionInfo(EOpenSessionReason reason)
        {
            Reason = reason;
        }
    }

    /// <summary>
    /// Error is null unless a caller assigns it, so readers must treat it as optional.
    /// </summary>
    internal class NeedCloseSessionInfo
    {
        public System.Exception Error;
    }

    /// <summary>
    /// Выполняет операции с SessionManager.
    /// </summary>
    public class SessionManagerSettings
    {
        /// <summary>
        /// Таймаут запроса учетных данных.
        /// </summary>
        public int Timeout;
        /// <summary>
        /// Родительское окно для отображения диалога запроса учетных данных.
        /// </summary>
        public System.Windows.Forms.IWin32Window MainWindowHandle;
        /// <summary>
        /// Менеджер подключений токенов.
        /// </summary>
        public WsTrustUserClientManagerProxy WsClient;
    }
}
