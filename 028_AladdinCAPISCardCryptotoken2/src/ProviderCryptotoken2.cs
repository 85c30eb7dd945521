/*
 * Tells the framework which applets this provider handles and finds the GOST2 applet on a reader.
 * SupportedApplets returns an applet with no reader session, for description only, while
 * GetSCardApplets probes the reader through PKCS#11 and returns an applet bound to the reader
 * session when the model's slot exists.
 */
using System;
using System.Collections.Generic;
using log4net;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.Cryptotoken2
{
    /// <summary>
    /// APPLET_PROVIDER для aplet'а Cryptotoken2
    /// </summary>
    internal class ProviderCryptotoken2 : IAppletProvider
    {
        protected readonly IEnvironment m_environment;
        protected readonly log4net.ILog m_logger = LogManager.GetLogger("ServicesLogging");

        public ProviderCryptotoken2(IEnvironment environment)
        {
            m_logger.Info("ctor ProviderCryptotoken2(ITokenEnvironment environment)");
            m_environment = environment;
        }

        /// <summary>
        /// Должны ли мы обязательно блокировать Токен для выполнения дальнейшей работы с ним
        /// </summary>
        public virtual LockRequierdEnum LockRequired
        {
            get
            {
                // The token must always be locked before further work.
                return LockRequierdEnum.needLock;
            }
        }

        /// <summary>
        /// Перечень поддержиаемых provider'ом appletов
        /// </summary>
        public IAppletDescription[] SupportedApplets
        {
            get
            {
                m_logger.Info("IAppletDescription[] ProviderCryptotoken2.SupportedApplets");
                // A new description object is built on every read.
                return new IAppletDescription[] { new AppletCryptotoken2(this.m_environment) };
            }
        }

        public IApplet[] GetSCardApplets(IReaderSession readerSession)
        {
            m_logger.Info("ProviderCryptotoken2.GetSCardApplets");
            List<IApplet> applets = new List<IApplet>();
            try
            {
                // check applet exits, get sanity
                JcModule module = new JcModule();
                // The lookup acts as a presence test: if it throws, no applet is added.
                ulong uiSlot = module.FindModelSlot(
                    readerSession.Reader.Name, JcAppletEnum.modelGost2);
                // add applet
                applets.Add(new AppletCryptotoken2(this.m_environment, readerSession));
            }
            catch (ObjectNotFoundException)
            {
                // A missing applet yields an empty array, not an error; any other failure is
                // logged and also yields an empty array.
                m_logger.Warn("Applet not found");
            }
            catch (Exception ex)
            {
                m_logger.Warn("Cryptotoken2 query failed", ex);
            }
            return applets.ToArray();
        }
    }
}
