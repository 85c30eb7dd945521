/*
 * Base for providers that expose applets. The constructor keeps the environment and a logger for
 * subclasses, which list their supported applet descriptions and build applets for a reader
 * session. Locking defaults to not used.
 */
using Aladdin.Logging.Aspect;

namespace Aladdin.CAPI.SCard.RuToken
{
    public abstract class CBaseRtProvider : IAppletProvider
    {

        [BaseLoggingAspect]
        public CBaseRtProvider(IEnvironment environment)
        {
            m_logger = log4net.LogManager.GetLogger("ServicesLogging");
            m_environment = environment;
        }



        public virtual LockRequierdEnum LockRequired
        {
            get
            { return LockRequierdEnum.notUsed; }
        }

        #region ProviderProto

        public abstract IAppletDescription[] SupportedApplets
        {
            get;
        }

        protected readonly log4net.ILog m_logger;

        /// <summary>
        /// конфигурация среды выполнения
        /// </summary>
        protected readonly IEnvironment m_environment;

        /// <summary>
        /// Called per reader session to create that session's applet instances.
        /// </summary>
        public abstract IApplet[] GetSCardApplets(IReaderSession readerSession); 

        #endregion ProviderProto
    }
}
