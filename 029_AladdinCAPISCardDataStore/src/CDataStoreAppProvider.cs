/*
 * Finds DataStore applets for the framework. GetSCardApplets asks the PKCS#11 module whether the
 * reader has a DataStore slot and, if so, builds one CAppDataStore over a new card sender for that
 * reader session. SupportedApplets returns a description with no card attached. The priority and
 * provider-selection members throw NotSupportedException.
 */
using System;
using log4net;

using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.DataStore
{
    public class CDataStoreAppProvider : IAppletProvider
    {
        private log4net.ILog m_Logger;
        private IEnvironment m_Environment;

        public CDataStoreAppProvider(IEnvironment environment)
        {
            m_Environment = environment;            
            m_Logger = LogManager.GetLogger("ServicesLogging");
        }

        public virtual LockRequierdEnum LockRequired
        {
            get 
            {
                // Always reports that a lock is needed.
                return LockRequierdEnum.needLock; 
            }
        }

        public virtual IAppletDescription[] SupportedApplets
        {
            get {
                m_Logger.Info("SupportedApplets");
                // A new description object is built on every access.
                return new IAppletDescription[] { new CAppDataStore(m_Environment) };
            }
        }

        public virtual IApplet[] GetSCardApplets(IReaderSession readerSession)
        {
            m_Logger.Info("GetSCardApplets");
            // The result stays an empty array when the reader has no DataStore slot. At most one
            // applet is ever returned.
            IApplet[] applets = new IApplet[0];
            // The module is used only for the slot check and is disposed before returning. The
            // applet keeps the card sender, not the module.
            using (JcModule module = new JcModule())
            {
                if (module.SlotExists(readerSession.Reader.Name, JcAppletEnum.modelDataStore))
                {
                    applets = new IApplet[1];
                    CardSenderHolder pScSender = new CardSenderHolder(readerSession);
                    applets[0] = new CAppDataStore(m_Environment, pScSender, readerSession);
                }
            }

            return applets;
        }


        public virtual IApplet GetPriorityApplet(IReaderSession readerSession, String strProviderName)
        {
            throw new NotSupportedException();
        }

        public virtual IProvider[] GetAvailableProvidersWithPriorityByApplet(IReaderSession readerSession, Guid appletId)
        {
            throw new NotSupportedException();
        }

        public virtual IApplet SelectPriorityApplet(IApplet[] applets, String strProviderName)
        {
            throw new NotSupportedException();
        }
        public virtual IProvider[] SelectProvidersWithPriorityByApplet(IApplet[] applets, Guid appletId)
        {
            throw new NotSupportedException();
        }

        public virtual IApplet GetSecureLogonPriorityApplet(IReaderSession reader_session)
        {
            throw new NotSupportedException();
        }
    }
}
