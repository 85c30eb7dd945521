/*
 * Reads a token's unique data for a reader session by fetching the session's smart-card applets
 * from the shared token environment, requiring exactly one, and wrapping that applet's software id
 * in a CUniqueData with DateTime.MinValue and an empty string.
 */
using System;
using Aladdin.Logging;
using log4net;

namespace Aladdin.CAPI.SCard.RuToken
{
    public class CRtUniqueDataCollector : ITokenUniqueCollector
    {
        protected readonly log4net.ILog m_logger =
            LogManager.GetLogger("ServicesLogging");
        protected readonly ITokenEnvironment m_token_environment;

        [PublicAspect()]
        public CRtUniqueDataCollector(ITokenEnvironment env)
        {
            m_token_environment = env;
        }

        [PublicAspect()]
        public LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.notUsed; }
        }

        [PublicAspect()]
        public ITokenUniqueData Read(IReaderSession readerSession, ITokenModel model)
        {
            IApplet[] applets = m_token_environment.TokenServices.GetSCardApplets(readerSession);

            if (applets.Length != 1)
            {
                throw new ObjectNotFoundException(Aladdin.CAPI.SCard.RuToken.Localization.Message.E_APPLET_NOT_FOUND);
            }

            IAppletInfo appletInfo = applets[0].GetAppletService(typeof(IAppletInfo)) as IAppletInfo;
            // Any exception while reading the software id, including a null reference when the
            // info service is missing or is not an IAppletInfo, becomes a UniqueIdReadException;
            // the applet lookup above is outside this wrapping.
            try
            {
                return new CUniqueData(appletInfo.softwareId(), DateTime.MinValue, "");
            }
            catch (Exception ex)
            {
                throw new UniqueIdReadException(ex);
            }

        }

    }
}
