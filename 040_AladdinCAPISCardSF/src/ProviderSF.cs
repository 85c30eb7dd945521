/*
 * Registers the SF applet with the smart card layer. It lists the applet as supported and, for a
 * given reader, creates an AppletSF only when the module finds an SF model slot on that reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.Localization;

using log4net;

namespace Aladdin.CAPI.SCard.SF
{
	class ProviderSF : IAppletProvider
	{
        protected readonly log4net.ILog m_Logger = log4net.LogManager.GetLogger("ServicesLogging");

        protected readonly Aladdin.CAPI.IEnvironment m_Environment;

        public ProviderSF(Aladdin.CAPI.IEnvironment environment)
        {
            m_Logger.Info("ctor ProviderSF(ITokenEnvironment environment)"); 
            this.m_Environment = environment;
        }

        /// <summary>
        /// Tells callers that this applet's operations need a lock.
        /// </summary>
        virtual public LockRequierdEnum LockRequired { get { return LockRequierdEnum.needLock; } }

		public IAppletDescription[] SupportedApplets
		{
            get
            {
                m_Logger.Info("IAppletDescription[] " + nameof(ProviderSF) + "." + nameof(SupportedApplets));
                // Created without a reader session, so it can describe the applet but is not tied
                // to any reader.
                return new IAppletDescription[] { new AppletSF(m_Environment) };
            }
		}

		public IApplet[] GetSCardApplets(IReaderSession readerSession)
		{
            m_Logger.Info(nameof(ProviderSF) + "." + nameof(GetSCardApplets));
			List<IApplet> applets = new List<IApplet>();

			JcModule module = new JcModule();
            try
            {
                // Used only as a probe: the return value is discarded, and a missing slot is
                // signalled by ObjectNotFoundException.
                module.FindModelSlot(readerSession.Reader.Name, JcAppletEnum.modelSF);

                applets.Add(new AppletSF(m_Environment, readerSession));
            }
            catch (ObjectNotFoundException)
            {
                // No SF slot yields an empty array; any other exception from the module propagates
                // to the caller.
                m_Logger.Debug("Applet not found");
            }

			return applets.ToArray();
		}
    }
}
