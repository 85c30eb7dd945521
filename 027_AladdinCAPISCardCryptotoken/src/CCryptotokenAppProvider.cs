/*
 * Supplies the Cryptotoken applet to the reader framework. SupportedApplets gives a
 * description-only applet with no card attached. GetSCardApplets returns a card-bound applet only
 * when the PKCS#11 module reports a GOST-model slot for the reader's name, and an empty array
 * otherwise. The priority and provider-selection members throw NotImplementedException.
 */
using System;
using Aladdin.CAPI.SCard.ApduServices;
using System.Runtime.InteropServices;
using Aladdin.CAPI.SCard.PCSC;
using log4net;
using System.Resources;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.Cryptotoken;
using Aladdin.CAPI.Environment;

namespace Aladdin.CAPI.SCard.Cryptotoken
{
    /// <summary>
    /// Апплет поддержки обобщения Cryptotoken/ SeedV3 - Jacarta
    /// </summary>
    public class CCryptotokenAppProvider : IAppletProvider
    {
        private log4net.ILog _log;



        private IEnvironment _environment;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="environment">Класс окружения для идентификации переменных окружения данных апплета</param>
        public CCryptotokenAppProvider(IEnvironment environment)
        {
            _environment = environment;
            _log = LogManager.GetLogger("ServicesLogging");
        }


        #region IAppletProvider Members
        public virtual LockRequierdEnum LockRequired
        {
            // Reports that the reader must be locked while this provider works with it.
            get { return LockRequierdEnum.needLock; }
        }
        public virtual IAppletDescription[] SupportedApplets
        {
            get
            {
                this._log.Info("SupportedApplets");
                IAppletDescription[] apple_descriptions = new IAppletDescription[1];
                // A new description instance on each call, made without a card sender or session.
                apple_descriptions[0] = new CAppCryptotoken(this._environment);
                return apple_descriptions;
            }
        }

        public virtual IApplet[] GetSCardApplets(IReaderSession readerSession)
        {
            this._log.Info("GetSCardApplets");
            // Stays the empty result when no matching slot exists.
            IApplet[] applets = new IApplet[0];
            // The module is disposed when the block ends, also on the early return.
            using (JcModule module = new JcModule())
            {
                if (!module.SlotExists(readerSession.Reader.Name, JcAppletEnum.modelGost))
                {
                    return applets;
                }
                applets = new IApplet[1];
                // The card sender wraps the same reader session the applet gets.
                CardSenderHolder scard = new CardSenderHolder(readerSession);
                applets[0] = new CAppCryptotoken(this._environment, scard, readerSession);
            }
            return applets;
        }

        public virtual IApplet GetPriorityApplet(IReaderSession readerSession, string strProviderName)
        {
            // Every call throws, so callers cannot use this provider for priority selection.
            throw new System.NotImplementedException();
        }

        public virtual IProvider[] GetAvailableProvidersWithPriorityByApplet(IReaderSession readerSession, Guid appletId)
        {
            throw new NotImplementedException();
        }

        public virtual IApplet SelectPriorityApplet(IApplet[] applets, string strProviderName)
        {
            throw new System.NotImplementedException();
        }

        public virtual IProvider[] SelectProvidersWithPriorityByApplet(IApplet[] applets, Guid appletId)
        {
            throw new NotImplementedException();
        }

        public virtual IApplet GetSecureLogonPriorityApplet(IReaderSession reader_session)
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
