using System;


namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Статус объекта аутентификации (над статусом адаптера)
    /// </summary>
    public class AuthenticatorStatus
    {
        internal AuthenticatorStatus(MelmeLin.CAPI.Adapter.Model.AuthenticatorStatus status)
        {
            IsSet = status.IsSet;
            MaxErrorCount = status.MaxErrorCount;
            ErrorCount = status.ErrorCount;
        }

        public Boolean IsSet { get; private set; }
        public UInt32 MaxErrorCount { get; private set; }
        public UInt32 ErrorCount { get; private set; }

        /// <summary>
        /// Заблокирован: ошибок не меньше допустимого (как в сведениях об апплете)
        /// </summary>
        public Boolean IsLocked
        {
            get { return ErrorCount >= MaxErrorCount; }
        }
    }
}
