namespace Aladdin.EMS.Client.UI
{
    /// <summary>
    /// Коды команд над токенами, которые меню токена и проверки ставят в очередь команд клиента
    /// (как CODE_REFRESH и CODE_CLOSESESSION диспетчера событий), а DoCommand разбирает.
    /// </summary>
    public static class CommandCodes
    {
        public const string TEMPORARY_BLOCK = "CODE_TEMPORARY_BLOCK";
        public const string REVOKE = "CODE_REVOKE";
        public const string SYNC = "CODE_SYNC";
        public const string MANUAL_ENROLL = "CODE_MANUAL_ENROLL";
        public const string AUTO_ENROLL = "CODE_AUTO_ENROLL";
        public const string CR = "CODE_CR";
        public const string UNLOCK_BY_PUK = "CODE_UNLOCK_BY_PUK";
        public const string CHANGE_USER_PIN = "CODE_CHANGE_USER_PIN";
        public const string SET_OR_CHANGE_DS_PIN = "CODE_SET_OR_CHANGE_DS_PIN";
        public const string REPLACE = "CODE_REPLACE";
        public const string CHANGE_TOKEN_CREDENTIALS = "CODE_CHANGE_TOKEN_CREDENTIALS";
        public const string MANUAL_ASSIGN_CARD_READER = "CODE_MANUAL_ASSIGN_CARD_READER";
        public const string AUTO_REGISTER_CARD_READER = "CODE_AUTO_REGISTER_CARD_READER";
        public const string AUTO_ASSIGN_CARD_READER = "CODE_AUTO_ASSIGN_CARD_READER";
    }
}
