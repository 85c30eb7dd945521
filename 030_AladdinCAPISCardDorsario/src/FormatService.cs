/*
 * Formats a smart-card token through the DORSARIO PKCS#11 module: Execute checks the format
 * parameters against their Min/Max limits, pads the label, proves the current SO PIN,
 * reinitializes the token, sets the new SO PIN and can also set a user PIN. Progress and errors go
 * only through the ProgressCallback, not by exception. ExecuteAsync runs the same work on a new
 * thread. IsFormatted reads the token's initialized flag. Both Execute and IsFormatted find the
 * slot by the reader name from the IReaderSession given to the constructor.
 */
using System;
using System.Text;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.Logging;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PKCS11.DORSARIO;
using Aladdin.CAPI.SCard.Localization;
using log4net;
using Aladdin.CAPI.SCard.Dorsario.Localization;

namespace Aladdin.CAPI.SCard.Dorsario
{
    [DebugAspect]
    internal class FormatService : IAppletFormat, IAppletService, IAppletServiceDescription
    {
        #region Поля

        protected readonly log4net.ILog m_Logger;
        private readonly IReaderSession m_ReaderSession;
        private readonly DorsarioModule m_Module;

        /// <summary>
        /// Label length, in characters, that ZeroPadding produces before InitTokenEx.
        /// </summary>
        private const int m_cMaxLabelSize = 32;

        #endregion

        #region Конструктор

        /// <summary>
        /// Leaves m_ReaderSession unset, so Execute and IsFormatted, which read
        /// m_ReaderSession.Reader, need the two-argument constructor.
        /// </summary>
        public FormatService()
        {
            m_Module = new DorsarioModule("isbc_pkcs11_main.dll");
            m_Logger = LogManager.GetLogger("ServicesLogging");
        }

        public FormatService(IReaderSession readerSession, IEnvironment environment)
        {
            m_Module = new DorsarioModule("isbc_pkcs11_main.dll");

            m_Logger = LogManager.GetLogger("ServicesLogging");

            m_ReaderSession = readerSession;
        }

        #endregion

        #region Реализация IAppletService

        public Type ServiceType
        {
            get
            {
                return typeof(IAppletFormat);
            }
        }

        public string DisplayName(System.Globalization.CultureInfo culture)
        {
            return "DORSARIO PKCS11 initialization service";
        }

        /// <summary>
        /// Checks the UTF-8 byte count, not the character count, so a Cyrillic character counts as
        /// two. Parameter names containing "PIN" are masked in the error text so the PIN is not
        /// exposed.
        /// </summary>
        private void CheckStringParamSize(FormatParams formatParams, string paramName)
        {
            string strParamValue = formatParams[paramName].Value;
            int nMin = formatParams[paramName].Min;
            int nMax = formatParams[paramName].Max;

            Byte[] ParamBytes = Encoding.UTF8.GetBytes(strParamValue);

            if (ParamBytes.Length < nMin || ParamBytes.Length > nMax)
            {
                string strShownValue = paramName.IndexOf("PIN", StringComparison.Ordinal) >= 0 ? "******" : strParamValue;
                throw new ArgumentException(string.Format(Message.E_WRONG_FORMAT_PARAM_SIZE, paramName, strShownValue, nMin, nMax));
            }
        }

        /// <summary>
        /// Same range rule as CheckStringParamSize, but applied to the integer value itself.
        /// </summary>
        private void CheckIntParamSize(FormatParams formatParams, string paramName)
        {
            int nParamValue = formatParams[paramName].ValueAsInt;
            int nMin = formatParams[paramName].Min;
            int nMax = formatParams[paramName].Max;

            if(nParamValue < nMin || nParamValue > nMax)
            {
                throw new ArgumentException(string.Format(Message.E_WRONG_FORMAT_PARAM_SIZE, paramName, nParamValue, nMin, nMax));
            }
        }

        /// <summary>
        /// Fits the label to exactly maxSize characters. With maxSize 32, a 40-character label
        /// keeps its first 32, and "ab" gets 30 NUL characters appended.
        /// </summary>
        private string ZeroPadding(string label, int maxSize)
        {
            if (label.Length > maxSize)
            {
                return label.Substring(0, maxSize);
            }

            if (label.Length < maxSize)
            {
                return label.PadRight(maxSize, (char)0);
            }

            return label;
        }

        public void Execute(FormatParams formatParams, ProgressCallback formatStatus)
        {
            uint? nSlotId = null;

            string strUserPIN = formatParams["userPIN"].Value;
            bool bInitUserPIN = formatParams["initUserPIN"].ValueAsBoolean;
            int nMaxUserRetryCount = formatParams["maxUserRetryCount"].ValueAsInt;
            string strSOPIN = formatParams["soPIN"].Value;
            string strCurrentSOPIN = formatParams["currentSOPIN"].Value;
            int nMaxSORetryCount = formatParams["maxAdminRetryCount"].ValueAsInt;
            string strLabel = formatParams["label"].Value;

            // Combining formatStatus into a no-op delegate keeps iX non-null, so the calls to iX
            // work even when the caller passed no callback.
            var iX = new ProgressCallback((r, b, s) => { });

            iX += formatStatus;

            try
            {
                #region Проверка размера параметров форматирования

                CheckStringParamSize(formatParams, "userPIN");
                CheckStringParamSize(formatParams, "soPIN");
                CheckStringParamSize(formatParams, "currentSOPIN");
                CheckStringParamSize(formatParams, "label");

                CheckIntParamSize(formatParams, "maxUserRetryCount");
                CheckIntParamSize(formatParams, "maxAdminRetryCount");
                #endregion

                #region Подготовка входных параметров

                strLabel = ZeroPadding(strLabel, m_cMaxLabelSize);

                #endregion

                #region Проверка пароля администратора. Вызов PKCS11-функций

                m_Logger.Debug("Function 'FindReaderSlot' start...");
                // nSlotId stays null until this succeeds, which tells the finally block whether
                // there is a slot to clean up.
                nSlotId = m_Module.FindReaderSlot(m_ReaderSession.Reader.Name);

                m_Logger.Debug("Function 'CloseAllSessions' start...");
                // Clears any sessions other code left open on the slot before the SO login.
                m_Module.CloseAllSessions(nSlotId.Value);

                m_Logger.Debug("Start checking administrator pin...");
                uint nSessionId = m_Module.OpenSession(nSlotId.Value, CKF.SERIAL_SESSION | CKF.RW_SESSION);
                // A trial SO login with the current PIN; a wrong PIN throws here, before the token
                // is changed.
                m_Module.Login(nSessionId, CKU.SO, strCurrentSOPIN);
                m_Module.CloseAllSessions(nSlotId.Value);

                m_Logger.Debug("Start token initialization...");
                // These retry counts passed CheckIntParamSize against their Min/Max and are
                // narrowed to byte here.
                m_Module.InitTokenEx(nSlotId.Value, strCurrentSOPIN, strLabel, (byte)nMaxSORetryCount, (byte)nMaxUserRetryCount);

                m_Logger.Debug("Start setting new administrator pin...");
                m_Logger.Debug("Function 'OpenSession' start...");
                nSessionId = m_Module.OpenSession(nSlotId.Value, CKF.SERIAL_SESSION | CKF.RW_SESSION);
                // Uses the current SO PIN again, because SetPIN below only switches to the new one
                // after this login.
                m_Module.Login(nSessionId, CKU.SO, strCurrentSOPIN);

                m_Logger.Debug("Function 'SetPIN' start...");
                m_Module.SetPIN(nSessionId, strCurrentSOPIN, strSOPIN);

                m_Logger.Debug("Function 'Logout' start...");
                m_Module.Logout(nSessionId);

                // Reads the raw string again rather than the earlier boolean, so Convert.ToBoolean
                // throws on text other than "True"/"False", and the catch reports that as a
                // failure.
                if (Convert.ToBoolean(formatParams["initUserPIN"].Value))
                {
                    m_Logger.Debug("Start setting user pin...");
                    // The SO logs in with the new PIN set above, since InitPIN must run in an SO
                    // session.
                    m_Module.Login(nSessionId, CKU.SO, strSOPIN);

                    m_Logger.Debug("Function 'InitPIN' start...");
                    m_Module.InitPIN(nSessionId, strUserPIN);

                    m_Logger.Debug("Function 'Logout' start...");
                    m_Module.Logout(nSessionId);
                }

                // Success is reported only after every step has completed without throwing.
                iX(null, true, string.Empty);
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure is logged and passed to the callback instead of being rethrown, so
                // callers learn the outcome only through formatStatus.
                string strErrorMessage = string.Format(CommonMessage.E_INIT_APPLET, ex.Message);
                m_Logger.Error(strErrorMessage);
                iX(null, false, strErrorMessage);
            }
            finally
            {
                if (nSlotId != null)
                {
                    #region Вызов PKCS#11 "закрытия" сессии устройства

                    m_Logger.Debug("Function 'CloseAllSessions' start...");
                    // Runs on both success and failure once a slot was found, so no session is
                    // left open on the token.
                    m_Module.CloseAllSessions(nSlotId.Value);
                    m_Logger.Debug("Function 'CloseAllSessions' success!");
                    #endregion
                }
            }
        }

        public System.Threading.Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
        {
            // The thread is returned already started; callers can Join it, and the result still
            // comes only through formatStatus.
            var thread = new System.Threading.Thread(() => { Execute(formatParams, formatStatus); });
            thread.Start();
            return thread;
        }

        public bool IsFormatted()
        {
            // Uses its own module instance rather than m_Module, and it opens no session.
            DorsarioModule module = new DorsarioModule("isbc_pkcs11_main.dll");

            TokenInfo tokenInfo = module.GetTokenInfo(module.FindReaderSlot(m_ReaderSession.Reader.Name));

            bool result = false;

            // The token counts as formatted exactly when its flags include the token-initialized
            // bit.
            if (((TokenInfoFlags)(int)tokenInfo.Flags).HasFlag(TokenInfoFlags.FLAG_CKF_TOKEN_INITIALIZED))
            {
                result = true;
            }

            return result;
        }

        public IAppletServiceDescription Description
        {
            get
            {
                return this;
            }
        }
        #endregion

        /// <summary>
        /// Selecting the applet needs no work in this service.
        /// </summary>
        public void Select()
        {
        }
    }
}
