/*
 * Retries a wrapped applet format operation while it fails with a not-logged-in error, and reports
 * only the last attempt's outcome to the caller's callback. A closure carries each attempt's
 * result, message and reader session back into the loop, so the loop relies on the wrapped Execute
 * invoking the callback before it returns. ExecuteAsync runs the same loop on a new thread. Every
 * other member passes straight through to the wrapped object.
 */
using System.Threading;
using Aladdin.Logging;
using System;
using System.Globalization;

namespace Aladdin.CAPI
{
    /// <summary>
    ///     Wrapper for applet format realization
    ///     that makes some attempts to call Format to handle previous unsuccessful
    ///     delete or initialization of applet
    /// </summary>
    public class AppletFormatRetryWrapper : IAppletFormat
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="formatRealization">wrapped IAppletFormat realization</param>
        /// <param name="nRetryCnt">number of retries</param>
        [Debug]
        public AppletFormatRetryWrapper(IAppletFormat formatRealization, 
                                        UInt32 nRetryCnt)
        {
            // Rejecting null here lets every member call the wrapped object without checking it
            // first.
            if (formatRealization == null)
                throw new ArgumentNullException("formatRealization");

            m_FormatRealization = formatRealization;
            m_nRetryCnt = nRetryCnt;
		}
        #endregion

        #region IAppletFormat members

        /// <summary>
        ///     This function should call format of the applet, when potentialy unsuccessful call of
        ///     format has been done previously
        /// </summary>
        /// <param name="formatParams">input parameters</param>
        /// <param name="formatStatus">asynchronous call complete notifications</param>
        [Debug]
        public void Execute(FormatParams formatParams, ProgressCallback formatStatus)
        {
            // The lambda below captures these locals, so values written during the wrapped call
            // are visible here once that call returns.
            ProgressCallback formatFinishedCallBack = null;
            bool result = true;
            String errMsg = "";
            IReaderSession readerSession = null;
            // With a retry count of zero the loop never runs, and formatStatus receives a null
            // session, true and an empty message; with a count of 3, at most three attempts run.
            for (int nRetry = 0; nRetry < m_nRetryCnt; ++nRetry)
            {
                m_Logger.Debug("Try format applet!");

                // Reset before each attempt, so an attempt that never fires the callback counts as
                // success instead of keeping the previous failure.
                result = true;

                // Built once and reused across attempts, since it only writes the shared locals.
                if (formatFinishedCallBack == null)
                    formatFinishedCallBack = (IReaderSession eventSource, bool resultCode, String message) => 
                                                {
                                                    result = resultCode;
                                                    errMsg = message;
                                                    readerSession = eventSource;
                                                };

                m_FormatRealization.Execute(formatParams, formatFinishedCallBack);
                // Stops on success or on any failure whose message lacks the PKCS#11 code
                // CKR_USER_NOT_LOGGED_IN. Only that code leads to another attempt; a
                // CKR_PIN_INCORRECT failure, for example, ends the loop at once.
                if (result || (!result && errMsg.Contains("CKR_USER_NOT_LOGGED_IN") == false))
                {
                    break;
                }
                m_Logger.DebugFormat("Error '{0}' happen during token initialization!", errMsg);
            }
            // Called once, after the loop, with whatever the last attempt left in the captured
            // locals.
            formatStatus(readerSession, result, errMsg);

        }

        /// <summary>
        /// Copies the caller's UI culture into the new thread so that messages produced during
        /// formatting follow the caller's language rather than the thread default. The thread is
        /// not marked as background, and returning it lets the caller join it.
        /// </summary>
        [Debug]
        public Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
        {
            // запомнить
            var currentCulture = Thread.CurrentThread.CurrentUICulture;

            Thread runner = new Thread(() =>
            {
                // восстановить
                Thread.CurrentThread.CurrentUICulture = currentCulture;

                Execute(formatParams, formatStatus);
            });
            runner.Start();
            return runner;
        }

        [Debug]
        public Boolean IsFormatted()
        {
            return m_FormatRealization.IsFormatted();
        }

        /// <summary>
        /// Applet description
        /// </summary>
        public IAppletServiceDescription Description
        {
            get
            {
                return m_FormatRealization.Description;
            }
        }

        #endregion

        [Debug]
        public void Select()
        {
            m_FormatRealization.Select();
        }

        public Type ServiceType { get { return m_FormatRealization.Description.ServiceType; } }

        [Debug]
        public string DisplayName(CultureInfo culture)
        {
            return m_FormatRealization.Description.DisplayName(culture);
        }

		#region Private fields

        private log4net.ILog m_Logger = log4net.LogManager.GetLogger("ServicesLogging");

        private IAppletFormat                   m_FormatRealization;
        /// <summary>
        ///     Number of retries 
        /// </summary>
        private UInt32                          m_nRetryCnt;

        #endregion
    }
}
