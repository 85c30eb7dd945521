using System;
using System.Globalization;
using System.Threading;
using log4net;

using Aladdin.CAPI.SCard.ApduServices;

namespace Aladdin.CAPI.SCard.DataStore
{
    /// <summary>
    /// This is the format service and also its own description, so Description returns this same
    /// instance.
    /// </summary>
    class AppletFormatDataStore : IAppletFormat, IAppletServiceDescription
    {
        CardSenderHolder m_SCard;
        ILog m_logger;
        private IReaderSession m_session;

        public AppletFormatDataStore(CardSenderHolder scard, IReaderSession session)
        {
            m_session = session;
            m_SCard = scard;
            m_logger = LogManager.GetLogger("ServicesLogging");
        }

        /// <summary>
        /// Only the logger is set here. IsFormatted and ExecuteAsync rely on the session, which
        /// only the other constructor supplies.
        /// </summary>
        public AppletFormatDataStore()
        {
            m_logger = LogManager.GetLogger("ServicesLogging");
        }

        public static String ModuleName { get { return "jcPKCS11-2.dll"; } }

        // Empty callback
        private static void NoOperation(IReaderSession r, bool b, String s) { }

        public virtual Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
        {
            m_logger.Info("Start async format");
            // The caller's UI culture is captured and passed to the worker, because a new thread
            // starts with the default culture.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            FormatFunctor functor = new FormatFunctor(this, formatParams, formatStatus, m_session, culture);

            // The thread is returned without being joined. The caller decides whether to wait, and
            // progress arrives through formatStatus.
            Thread thread = new Thread(functor.DoFormat);
            thread.Start();
            return thread;
        }

        public virtual IAppletServiceDescription Description
        {
            get { return this; }
        }

        public virtual String DisplayName(CultureInfo culture)
        {
            return "init applet";
        }

        public virtual Type ServiceType
        {
            get { return typeof(IAppletFormat); }
        }

        public virtual Boolean IsFormatted()
        {
            m_logger.Info("IsFormatted");
            PKCS11.JcModule JcModuleInfo = new PKCS11.JcModule();
            Boolean isInit = false;

            // This reads token flags from the slot that matches this reader's data-storage applet.
            // Only TOKEN_IS_INITIALIZED is checked.
            Aladdin.CAPI.PKCS11.TokenInfo tokenInfo = JcModuleInfo.GetTokenInfo(JcModuleInfo.FindModelSlot(
                m_session.Reader.Name, PKCS11.JcAppletEnum.JC_APPLET_DATASTORE));
            if (((PKCS11.TokenInfoFlags)tokenInfo.Flags).HasFlag(PKCS11.TokenInfoFlags.TOKEN_IS_INITIALIZED))
                isInit = true;
            return isInit;
        }
    }
}
