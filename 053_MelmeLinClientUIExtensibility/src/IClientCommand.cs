namespace MelmeLin.Client.UI.Extensibility
{
    public interface IClientCommand
    {
        /// <summary>
        /// Tells what triggered the command.
        /// </summary>
        ECommandSource Source { get; }
        string Code { get; }
        /// <summary>
        /// Command argument passed with the code.
        /// </summary>
        object Reason { get; }
        string TokenId { get; }
        /// <summary>
        /// Уникальный индикатор команды.
        /// </summary>
        string CorrelationId { get; }

        /// <summary>
        /// Требуется ли проверка активной сессии юзера перед выполнением команда.
        /// </summary>
        bool CheckUserSession { get; }
    }

    /// <summary>
    /// Origin of a command, used to tell automatic checks from user requests.
    /// </summary>
    public enum ECommandSource
    {
        DeviceDetector,
        Timer,
        SessionUnlock,
        AppStart,
        UiCall,
        ManualRefresh,
        // Commands relayed by the client service (067 checks the user store on them).
        Service
    }

    /// <summary>
    /// Causes that token need to sync.
    /// </summary>
    public enum ESyncNeedState
    {
        NotNeedSync,
        NeedSync,
        /// <summary>
        /// need to sync, but token in fault state, so we cannot verify that it is our token. need switch to another
        /// card reader, insert token in another token
        /// </summary>
        NeedSyncAndFaultState,
        /// <summary>
        /// need read in fault state
        /// </summary>
        CheckCanSyncFault
    }

    public enum TokenClientState { Offline, Online }

    public enum ELogonPriority : int
    {
        Windows,
        Token
    }
}
