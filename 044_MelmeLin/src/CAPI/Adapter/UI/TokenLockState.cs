/*
 * Holds the lock flags and retry counters of a token's authentication factors and reports them to
 * the user. Refresh runs once from the constructor and again from ShowCurrentTrys; it checks that
 * the session is a TokenSession with an applet, then derives IsLocked from the PIN and biometric
 * flags according to the AuthFactorType given at construction. ShowCurrentTrys builds a warning
 * for the chosen authentication type from the counters and shows it in a Windows Forms message
 * box. Any exception raised along the way, including one from Refresh, is logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MelmeLin.Common.Tokens;
using MelmeLin.CAPI.Adapter.Localization;

using log4net;

namespace MelmeLin.CAPI.Adapter.UI
{
    public class TokenLockState
    {
        /// <summary>
        /// May be null; then Refresh and ShowCurrentTrys return at once, and every flag keeps its
        /// default of false or null.
        /// </summary>
        private readonly ITokenSession m_Session;
        /// <summary>
        /// Fixed at construction; it selects how Refresh combines IsPinLocked and IsBioLocked into
        /// IsLocked.
        /// </summary>
        private readonly AuthFactorType m_AuthFactorType;

        /// <summary>
        /// Признак блокировки
        /// </summary>
        public Boolean IsLocked { get; protected set; }
        /// <summary>
        /// признак блокоровки PIN-кода
        /// </summary>
        public Boolean IsPinLocked { get; protected set; }

        /// <summary>
        /// Признак блокировки биопорции
        /// </summary>
        public Boolean IsBioLocked { get; protected set; }
        
        /// <summary>
        /// Признак блокоровки Административного PIN-кода
        /// </summary>
        public Boolean? IsAdminLocked { get; protected set; }

        /// <summary>
        /// Признак блокировки PUK-кода
        /// </summary>
        public Boolean? IsPUKLocked { get; protected set; }

        /// <summary>
        /// Признак блокировки DSPIN-кода
        /// </summary>
        public Boolean? IsDsPinLocked { get; protected set; }

        /// <summary>
        /// Имя апплета
        /// </summary>
        public String AppletLabel { get; protected set; }

        /// <summary>
        /// Количество попыток ВВОДА БИО
        /// </summary>
        public UInt32? UserBioTrysCurrent { get; protected set; }

        /// <summary>
        /// Максимальное число попыток ВВОДА БИО
        /// </summary>
        public UInt32? UserBioTrysMax { get; protected set; }

        /// <summary>
        /// Количество попыток ввода PIN-кода
        /// </summary>
        public UInt32? UserTrysCurrent { get; protected set; }

        /// <summary>
        /// Максимальное число попыток ввода PIN-кода
        /// </summary>
        public UInt32? UserTrysMax { get; protected set; }

        /// <summary>
        /// Количество попыток ввода Административного PIN-кода
        /// </summary>
        public UInt32? AdminTrysCurrent { get; protected set; }

        /// <summary>
        /// Максимальное число попыток ввода Административного PIN-кода
        /// </summary>
        public UInt32? AdminTrysMax { get; protected set; }

        /// <summary>
        /// Количество попыток ввода PUK
        /// </summary>
        public UInt32? PUKTrysCurrent { get; protected set; }

        /// <summary>
        /// Максимальное число попыток ввода PUK
        /// </summary>
        public UInt32? PUKTrysMax { get; protected set; }
        /// <summary>
        /// Количество попыток ввода DSPIN
        /// </summary>
        public UInt32? DsPinTrysCurrent { get; protected set; }

        /// <summary>
        /// Максимальное число попыток ввода DSPIN
        /// </summary>
        public UInt32? DsPinTrysMax { get; protected set; }

        /// <summary>
        /// Признак того, что принудительно запрашивается смена PIN
        /// </summary>
        public Boolean? IsEnforcedPinChange { get; protected set; }

        /// <summary>
        /// Shared by all instances; it receives the debug traces and the error logged when
        /// ShowCurrentTrys fails.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof (TokenLockState));
        public TokenLockState(ITokenSession session, AuthFactorType authFactorType)
        {
            m_Session = session;
            m_AuthFactorType = authFactorType;
            // Refresh runs immediately, so a session that is not a TokenSession, or one without an
            // applet, makes the constructor throw.
            Refresh();
           
        }
        
        /// <summary>
        /// Обновить состояние блокировки
        /// </summary>
        public void Refresh()
        {
            // A null session is accepted and leaves the state untouched, unlike a session of
            // another type, which throws.
            if (m_Session == null)
                return;
            
            TokenSession tokenSession = m_Session as TokenSession;
            if (tokenSession == null)
                throw new Exception("Given session is not TokenSession");
            if (tokenSession.Applet == null)
                throw new Exception("Given session doesn't contain applet");

            var appletInfo = TokenService.GetInfoService(tokenSession.Applet);
            // The delegate is empty, so only LockWithAppCheck's own handling of the session and
            // applet description happens here.
            new LockWithAppCheck(logger, tokenSession.Session, tokenSession.Applet.Description).PerformFunc(() =>
                {
                });

            // IsLocked combines the PIN and biometric flags according to the factor in use; for
            // PIN_OR_BIO it is set only when both are locked, for PIN_AND_BIO when either is.
            switch (m_AuthFactorType)
            {
                case AuthFactorType.Pin:
                    IsLocked = IsPinLocked;
                    break;
                case AuthFactorType.Bio:
                    IsLocked = IsBioLocked;
                    break;
                case AuthFactorType.PinOrBio:
                    IsLocked = IsBioLocked && IsPinLocked;
                    break;
                case AuthFactorType.PinAndBio:
                    IsLocked = IsBioLocked || IsPinLocked;
                    break;
                // Any other factor type counts as unlocked.
                default:
                    IsLocked = false;
                    break;

            }

        }
        /// <summary>
        /// Defaults to the user PIN. Admin, PUK and DSPIN read their own counters, and any other
        /// value ends in an ArgumentException that the catch below logs.
        /// </summary>
        public void ShowCurrentTrys(TokenAuthTypeExt authType = TokenAuthTypeExt.User)
        {
            if (m_Session == null)
                return;
            // Every exception in this block is logged as an error and swallowed, including those
            // from Refresh and the NotSupportedException for missing counters, so no message box
            // appears in those cases.
            try
            {
                TokenSession tokenSession = m_Session as TokenSession;
                if (tokenSession == null)
                {
                    logger.Debug("tokenSession == null");
                    return;
                }

                //Если ведётся работа с РуТокеном, то не показываем   
                if ((new[] { ("62FCB7BC-C125-4488-B409-0F21D18848C6"), ("B67A32DD-C420-499C-AE83-27F37275E3D4"), ("8E4756BC-6878-4595-9A0A-FA068EBFF56E") }).
                    Any(applet => applet.Equals(tokenSession.Applet.Description.Id.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Reached when the applet id, as a string, equals one of the three listed ids
                    // ignoring case; no dialog is shown.
                    logger.Debug("Current applet is RuToken.");
                    return;
                }
                
                // Recomputes IsLocked before the flags and counters below are read.
                Refresh();
                var sb = new List<string>();
                // Added first, so the list is never empty and the Count check at the end always
                // passes once the switch completes.
                sb.Add(Messages.TokenLockState_AccessDenied);
                switch (authType)
                {
                    case TokenAuthTypeExt.User:


                        //Проверяем на смену пина при след. входе
                        if (IsEnforcedPinChange != null && (bool)IsEnforcedPinChange)
                        {
                            // A pending forced PIN change replaces the counter lines: the break
                            // leaves the switch with only the access-denied and forced-change
                            // messages.
                            logger.Debug("Change PIN was enforced.");
                            sb.Add(Messages.TokenLockState_EnforcedPinChange);
                            break;
                        }



                        //проверяем баиопорции
                        if (UserBioTrysCurrent != null)
                        {


                            if (UserBioTrysMax != null)
                            {
                                logger.Debug("User Bio has value.");
                                // Remaining attempts are the maximum minus the current count; for
                                // example, max 5 and current 2 give 3. The number is appended to
                                // the resource text, and the result is used as the format string.
                                // If current exceeds max, the unsigned difference wraps around
                                // unless the build checks arithmetic.
                                UInt32 deltaBio = ((UInt32)UserBioTrysMax) - ((UInt32)UserBioTrysCurrent);
                                sb.Add(IsBioLocked ? Messages.TokenLockState_BioLocked : string.Format(Messages.TokenLockState_BioAttemptsExceeded + deltaBio));
                            }

                        }


                        //Проверяем пины
                        if (UserTrysCurrent != null)
                        {


                            if (UserTrysMax != null)
                            {
                                logger.Debug("User pin has value.");

                                // The PIN count uses the same arithmetic: max 3 and current 1 show
                                // 2. A locked PIN shows the locked text instead of a count.
                                UInt32 deltaPin = ((UInt32)UserTrysMax) - ((UInt32)UserTrysCurrent);

                                sb.Add(IsPinLocked ? Messages.TokenLockState_PinLocked : string.Format(Messages.TokenLockState_PinAttemptsExceeded + deltaPin));
                            }

                        }
                        break;
                    case TokenAuthTypeExt.Admin:
                        // Admin, PUK and DSPIN each need the current count, the maximum and the
                        // lock flag to be non-null. If any is missing, control reaches the
                        // NotSupportedException, which the catch turns into a log entry.
                        if (AdminTrysCurrent != null)
                        {
                            if (AdminTrysMax != null)
                            {
                                if (IsAdminLocked != null)
                                {
                                    logger.Debug("Admin pin has value.");
                                    UInt32 deltaAdmin = ((UInt32) AdminTrysMax) - ((UInt32) AdminTrysCurrent);
                                    sb.Add(((Boolean) IsAdminLocked)
                                               ? Messages.TokenLockState_AdminLocked
                                               : string.Format(Messages.TokenLockState_AdminAttemptsExceeded + deltaAdmin));
                                    // This break skips the throw that follows the nested checks.
                                    break;
                                }
                            }

                        }
                        throw new NotSupportedException(string.Format(Messages.E_TokenLockState_UndefinedStateCounters, authType.ToString()));
                    case TokenAuthTypeExt.PUK:
                        // Same pattern as Admin, using the PUK counters and IsPUKLocked.
                        if (PUKTrysCurrent != null)
                        {
                            if (PUKTrysMax != null)
                            {
                                if (IsPUKLocked != null)
                                {
                                    logger.Debug("PUK has value.");
                                    UInt32 delta = ((UInt32)PUKTrysMax) - ((UInt32)PUKTrysCurrent);
                                    sb.Add(((Boolean)IsPUKLocked) ? Messages.TokenLockState_PUKLocked : string.Format(Messages.TokenLockState_DsPinAttemptsExceeded + delta));
                                    break;
                                }
                            }

                        }
                        throw new NotSupportedException(string.Format(Messages.E_TokenLockState_UndefinedStateCounters, authType.ToString()));

                    case TokenAuthTypeExt.DSPIN:
                        // Same pattern, using the DSPIN counters and IsDsPinLocked.
                        if (DsPinTrysCurrent != null)
                        {
                            if (DsPinTrysMax != null)
                            {
                                if (IsDsPinLocked != null)
                                {
                                    logger.Debug("DSPIN has value.");
                                    UInt32 delta = ((UInt32)DsPinTrysMax) - ((UInt32)DsPinTrysCurrent);
                                    sb.Add(((Boolean)IsDsPinLocked) ? Messages.TokenLockState_DsPinLocked : string.Format(Messages.TokenLockState_DsPinAttemptsExceeded + delta));
                                    break; 
                                }
                            }

                        }
                        throw new NotSupportedException(string.Format(Messages.E_TokenLockState_UndefinedStateCounters, authType.ToString()));

                    default:
                        // Any undefined TokenAuthTypeExt value ends here.
                        throw new ArgumentException(Messages.E_TokenLockState_UndefinedAuthType);
                }
                // The collected lines are joined with newlines into one warning box with an OK
                // button.
                if (sb.Count > 0)
                    System.Windows.Forms.MessageBox.Show(String.Join("\n", sb), Messages.TokenLockState_Authentication, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

            }
            catch (Exception ex)
            {
                // The exception is logged with the message, and the caller sees no error.
                logger.Error("Failed to get pin count", ex);
            }
        }

    }

}
