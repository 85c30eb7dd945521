/*
 * Runs an applet format operation and turns the result reported through its completion callback
 * into an exception.
 */
using MelmeLin.Common.Exceptions;
using Aladdin.CAPI;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using log4net;
using System;
using ILog = log4net.ILog;

namespace MelmeLin.CAPI.Adapter
{
    internal class TokenInitializationContext
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(TokenService));

        private IAppletFormat m_AppletFormat;
        private Boolean m_HasError;
        private String m_ErrorMessage;

        internal TokenInitializationContext(IAppletFormat appletFormat)
        {
            m_HasError = false;
            m_ErrorMessage = null;
            m_AppletFormat = appletFormat;
        }

        /// <summary>
        /// Records the outcome; a false result marks an error, and the message is kept for the
        /// exception thrown by Execute.
        /// </summary>
        public void FormatCompletedCallback(IReaderSession session, bool res, string resString)
        {
            logger.DebugFormat("Initialization completed with result '{0}' and message '{1}'. Reader name:'{2}'", res, resString, (session != null && session.Reader != null) ? session.Reader.Name : "null");
            m_HasError = !res;
            m_ErrorMessage = resString;
        }

        [Trace]
        public void Execute(FormatParams nativeFormatParams)
        {         
            m_AppletFormat.Execute(nativeFormatParams, FormatCompletedCallback);

            // This check sees only a result the callback has already stored; if the callback has
            // not run by the time the format call returns, no error is raised.
            if(m_HasError)
            {
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_INIT_ERROR, new Exception(m_ErrorMessage));
            }
        }
    }
}
