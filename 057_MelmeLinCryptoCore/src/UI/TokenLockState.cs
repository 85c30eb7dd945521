using MelmeLin.Common.Tokens;
using log4net;

namespace MelmeLin.CryptoCore.UI
{
    /// <summary>
    /// Для токена (или ридера) определяет, нужно ли попросить пользователя или Администратора ввести/изменить информацию (ПИН-код, отпечаток пальца, ССМ-код, и. д.)
    /// </summary>
    public class TokenLockState
    {
        /// <summary>
        /// Logger for this wrapper; no member shown here writes to it, all state comes from the
        /// adapter.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof (TokenLockState));

        // ReSharper disable InconsistentNaming
        /// <summary>
        /// Provides operations with tokens/readers lock state.
        /// </summary>
        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState" />
        readonly private MelmeLin.CAPI.Adapter.UI.TokenLockState internalLockState;

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.AppletLabel" />
        public string AppletLabel { get { return internalLockState.AppletLabel; } }

		/// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.IsLocked" />
		public bool IsLocked { get { return internalLockState.IsLocked; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.IsPinLocked" />
        public bool IsPinLocked { get { return internalLockState.IsPinLocked; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.IsBioLocked" />
        public bool IsBioLocked { get { return internalLockState.IsBioLocked; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.IsPUKLocked" />
        public bool? IsPukLocked { get { return internalLockState.IsPUKLocked; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.IsDsPinLocked" />
        public bool? IsDsPinLocked { get { return internalLockState.IsDsPinLocked; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.UserBioTrysCurrent" />
        public uint? UserBioTrysCurrent { get { return internalLockState.UserBioTrysCurrent; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.UserBioTrysMax" />
        public uint? UserBioTrysMax { get { return internalLockState.UserBioTrysMax; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.UserTrysCurrent" />
        public uint? UserTrysCurrent { get { return internalLockState.UserTrysCurrent; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.UserTrysMax" />
        public uint? UserTrysMax { get { return internalLockState.UserTrysMax; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.PUKTrysCurrent" />
        public uint? PUKTrysCurrent { get { return internalLockState.PUKTrysCurrent; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.PUKTrysMax" />
        public uint? PUKTrysMax { get { return internalLockState.PUKTrysMax; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.DsPinTrysCurrent" />
        public uint? DsPinTrysCurrent { get { return internalLockState.DsPinTrysCurrent; } }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.DsPinTrysMax" />
        public uint? DsPinTrysMax { get { return internalLockState.DsPinTrysMax; } }
        // ReSharper restore InconsistentNaming

        /// <summary>
        /// Возвращает состояние аутентификатора токена.
        /// </summary>
        /// <param name="session">Сессия токена.</param>
        /// <param name="authFactorType">Тип аутентификатора.</param>
        public TokenLockState(ITokenSession session, AuthFactorType authFactorType)
        {
            // The adapter object is built once per wrapper and never replaced, so every property
            // reads the same underlying state. Values are read live from the adapter on each
            // property access, not copied here; call Refresh to update them after a login attempt.
            internalLockState = new MelmeLin.CAPI.Adapter.UI.TokenLockState(session, authFactorType);
        }

        /// <summary>
        /// Обновляет информацию о состоянии аутентификатора.
        /// </summary>
        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.Refresh()" />
        public void Refresh()
        {
            // Refresh runs on the adapter instance the properties read from, so after this call
            // all counters and lock flags reflect the token's current state together.
            internalLockState.Refresh();
        }

        /// <see cref="MelmeLin.CAPI.Adapter.UI.TokenLockState.ShowCurrentTrys(MelmeLin.CAPI.Adapter.TokenAuthType)" />
        public void ShowCurrentTrys(TokenAuthType tokenAuthType = TokenAuthType.User)
        {
            // The public TokenAuthType is mapped to the adapter's own enum before the call; a new
            // member added to the public enum needs a matching case in the converter. With no
            // argument the counters for Logon are shown.
            internalLockState.ShowCurrentTrys(Utils.InternalEnumConverters.ConvertToInternal(tokenAuthType));
        }
    }
}
