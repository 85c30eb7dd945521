/*
 * Reinitializes the GOST2 token slot through PKCS#11 and reports the outcome through a progress
 * callback. Execute runs a fixed sequence: verify the current SO PIN, InitToken, optionally apply
 * PIN complexity policies, replace the SO PIN, then optionally initialize the user PIN, signature
 * PIN and PUK, each under its own SO or user login. Failures are caught and passed to the callback
 * rather than thrown, and sessions on the slot are closed at the end. ExecuteAsync runs the same
 * method on a new thread, and IsFormatted reads the token's initialized flag.
 */
using Aladdin.CAPI.SCard.PKCS11;
using System;
using System.Globalization;
using System.Threading;
using log4net;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI.SCard.Cryptotoken2
{
    internal class FormatCyptotoken2 : IAppletFormat, IAppletService, IAppletServiceDescription
    {
        #region Private fields

        /// <summary>
        /// One module instance serves every Execute call on this object; IsFormatted creates its
        /// own instead.
        /// </summary>
        JcModule m_Module = new JcModule();
        private readonly IReaderSession m_ReaderSession;
        /// <summary>
        /// Baseline subtracted from requested PIN lengths to get each policy's length addition; it
        /// is also passed as the second argument of every OpenSession call here.
        /// </summary>
        private const UInt32 m_MinPinAddition = 6;
        protected readonly log4net.ILog m_logger = LogManager.GetLogger("ServicesLogging");

        #endregion Private fields

        #region Ctor

        public FormatCyptotoken2()
        {
            m_logger.Debug("default ctor FormatCyptotoken2");
        }

        public FormatCyptotoken2(IReaderSession readerSession, IEnvironment environment)
        {
            m_logger.Debug("ctor FormatCyptotoken2");
            this.m_ReaderSession = readerSession;
        }

        private void CheckParamsCompatibility(FormatParams formatParams)
        {
            // Rejects initDSPIN without initUserPIN, because the signature PIN step logs in as
            // user with userPIN, which would not have been set yet.
            if (!Convert.ToBoolean(formatParams["initUserPIN"].Value) &&
                Convert.ToBoolean(formatParams["initDSPIN"].Value))
            {
                throw new ArgumentException(
                    String.Format(Localization.Message.E_FORMAT_PARAMS_COMPATIBILITY, "initUserPIN", "initDSPIN"),
                    "formatParams");
            }
        }

        #endregion Ctor

        #region IAppletFormat Members

        public void Execute(FormatParams formatParams, ProgressCallback formatStatus)
        {
            String currentSOPIN = formatParams["currentSOPIN"].Value;
            String soPIN = formatParams["soPIN"].Value;
            String userPIN = formatParams["userPIN"].Value;
            String label = formatParams["label"].Value;
            uint? slot = null;
            uint? hSession = null;
            // Starting from a no-op delegate lets the code invoke _formatStatus even when the
            // caller passed null, since combining with null leaves the no-op in place.
            ProgressCallback _formatStatus = delegate(IReaderSession readerSession, Boolean result, String message)
            {
                return;
            };
            _formatStatus += formatStatus;
            try
            {
                CheckParamsCompatibility(formatParams);

                slot = this.m_Module.FindModelSlot(this.m_ReaderSession.Reader.Name, JcAppletEnum.modelGost2);
                // Existing sessions on the slot are closed first so that no earlier session is
                // still open during reinitialization.
                this.m_Module.CloseAllSessions(slot.Value);

                // открываем сессию еще раз, для смены PIN
                hSession = m_Module.OpenSession(slot.Value, m_MinPinAddition);
                // авторизация переходом в режим SO
                m_Module.Login(hSession.Value, (int)CKU.SO, currentSOPIN);
                // The SO login above only proves currentSOPIN is correct before InitToken
                // reinitializes the token; sessions are closed again because InitToken works on
                // the slot, not on a session.
                m_Module.CloseAllSessions(slot.Value);


                // Первая инициализация для DS
                m_Module.InitToken(slot.Value, currentSOPIN, label);
                #region DS policy init
                // Policies are set before any user or signature PIN exists, so those PINs must
                // already meet them when they are created below.
                if (formatParams["setComplexity"].ValueAsBoolean)
                {
                    // Example: pinLen 10 gives 10 - 6 = 4 as MinPinLengthAddition, and the default
                    // pinLen 6 gives 0; each flag is stored as byte 1 or 0.
                    JC_KT2_PIN_POLICY userPin_policy = new JC_KT2_PIN_POLICY
                    {
                        MinPinLengthAddition = formatParams["pinLen"].ValueAsUInt - m_MinPinAddition,
                        PinMustBeChanged = formatParams["userMustChange"].ValueAsBoolean ? (byte)1 : (byte)0,
                        UseDigits = formatParams["numbers"].ValueAsBoolean ? (byte)1 : (byte)0,
                        UseLowerCaseLetters = formatParams["lower"].ValueAsBoolean ? (byte)1 : (byte)0,
                        UseSpecial = formatParams["special"].ValueAsBoolean ? (byte)1 : (byte)0,
                        UseUpperCaseLetters = formatParams["upper"].ValueAsBoolean ? (byte)1 : (byte)0
                    };

                    // Same mapping for the signature PIN, driven by the parameters with the DSPIN
                    // suffix and dsPinLen.
                    JC_KT2_PIN_POLICY dsPin_policy = new JC_KT2_PIN_POLICY
                    {
                        MinPinLengthAddition = formatParams["dsPinLen"].ValueAsUInt - m_MinPinAddition,
                        PinMustBeChanged = formatParams["userMustChangeDSPIN"].ValueAsBoolean ? (byte)1 : (byte)0,
                        UseDigits = formatParams["numbersDSPIN"].ValueAsBoolean ? (byte)1 : (byte)0,
                        UseLowerCaseLetters = formatParams["lowerDSPIN"].ValueAsBoolean ? (byte)1 : (byte)0,
                        UseSpecial = formatParams["specialDSPIN"].ValueAsBoolean ? (byte)1 : (byte)0,
                        UseUpperCaseLetters = formatParams["upperDSPIN"].ValueAsBoolean ? (byte)1 : (byte)0
                    };
                    // открываем сессию еще раз, для смены PIN
                    hSession = m_Module.OpenSession(slot.Value, m_MinPinAddition);

                    // авторизация переходом в режим SO
                    m_Module.Login(hSession.Value, (int)CKU.SO, currentSOPIN);

                    // Устанавливаем новые политики
                    m_Module.Cryptotoken2.SetPinPolicy(slot.Value, CT2PinTypeEnum.User, userPin_policy);
                    m_Module.Cryptotoken2.SetPinPolicy(slot.Value, CT2PinTypeEnum.DigitalSign, dsPin_policy);

                    this.m_Module.Logout(hSession.Value);
                    // Sessions are closed here so the SO PIN change that follows starts from a
                    // newly opened session.
                    m_Module.CloseAllSessions(slot.Value);
                }
                #endregion DS policy init

                // открываем сессию еще раз, для смены PIN
                hSession = m_Module.OpenSession(slot.Value, m_MinPinAddition);
                // авторизация переходом в режим SO
                m_Module.Login(hSession.Value, (int)CKU.SO, currentSOPIN);

                // меняем PIN SO для DS сокета
                m_Module.SetPIN(hSession.Value, currentSOPIN, soPIN);

                // After the SO PIN change, every later SO login must use soPIN rather than
                // currentSOPIN.
                this.m_Module.Logout(hSession.Value);

                // Инит. PIN для AUTH сокета
                if (Convert.ToBoolean(formatParams["initUserPIN"].Value))
                {
                    // The same session is reused, and each optional step logs in and out on its
                    // own.
                    m_Module.Login(hSession.Value, (int)CKU.SO, soPIN);
                    m_Module.InitPIN(hSession.Value, userPIN);
                    this.m_Module.Logout(hSession.Value);
                }

                // PIN для DS
                if (Convert.ToBoolean(formatParams["initDSPIN"].Value))
                {
                    // The signature PIN is set while logged in as user with the userPIN
                    // initialized just above.
                    m_Module.Login(hSession.Value, (int)CKU.USER, userPIN);
                    m_Module.Cryptotoken2.SetSignaturePIN(slot.Value, formatParams["dsPIN"].Value);
                    this.m_Module.Logout(hSession.Value);
                }

                if (Convert.ToBoolean(formatParams["initPUK"].Value))
                {
                    m_Module.Login(hSession.Value, (int)CKU.SO, soPIN);
                    // The PUK is written through the Cryptotoken2 extension on the slot while
                    // logged in as SO with the new SO PIN.
                    m_Module.Cryptotoken2.SetPUK(slot.Value, formatParams["soPUK"].Value);
                    this.m_Module.Logout(hSession.Value);
                }

                // Success is reported with a null reader session and an empty message.
                _formatStatus(null, true, "");
            }
            catch (Exception ex)
            {
                // Errors are not rethrown; callers learn of a failure only from the false result
                // and this message.
                String message = String.Format(Aladdin.CAPI.SCard.Localization.CommonMessage.E_INIT_APPLET, ex.Message);
                m_logger.Error(message);
                _formatStatus(null, false, message);
            }
            finally
            {
                // slot stays null if FindModelSlot failed, in which case there are no sessions to
                // close.
                if (slot != null)
                {
                    m_logger.Debug("Function 'CloseAllSessions' start...");
                    this.m_Module.CloseAllSessions(slot.Value);
                    m_logger.Debug("Function 'CloseAllSessions' success!");
                }
            }
        }

        /// <summary>
        /// Returns the started thread; because Execute catches its own errors, the outcome arrives
        /// only through formatStatus, while joining the thread shows completion.
        /// </summary>
        public Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
        {
            m_logger.Info("Start async format");
            ThreadStart _ts = delegate
            {
                this.Execute(formatParams, formatStatus);
            };
            Thread _thread = new Thread(_ts);
            _thread.Start();
            return _thread;
        }

        public bool IsFormatted()
        {
            m_logger.Info("IsFormatted");
            JcModule _module = new JcModule();
            // A new module is created for each check, and the slot is found from the reader name.
            TokenInfo _ti = _module.GetTokenInfo(_module.FindModelSlot(this.m_ReaderSession.Reader.Name, JcAppletEnum.modelGost2));
            Boolean _sopin = false;
            // Formatted means only that the token-initialized flag is set; no PIN state is
            // checked.
            if (((TokenInfoFlags)_ti.Flags).HasFlag(TokenInfoFlags.FLAG_CKF_TOKEN_INITIALIZED))
            {
                _sopin = true;
            }
            return _sopin;
        }

        public IAppletServiceDescription Description
        {
            get
            {
                m_logger.Debug("FormatCyptotoken2.Description");
                return this;
            }
        }

        public void Select()
        {
            throw new NotSupportedException();
        }

        public Type ServiceType
        {
            get { return typeof(IAppletFormat); }
        }

        public string DisplayName(System.Globalization.CultureInfo culture)
        {
            m_logger.Debug("FormatCyptotoken2.DisplayName(...)");
            return "FormatCyptotoken2 PKCS11 initialization service";
        }

        #endregion IAppletFormat Members
    }
}
