using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using log4net;

namespace Aladdin.CAPI.SCard.ApduServices
{
    /// <summary>
    /// Keeps the environment and asks for the lock during all of its operations.
    /// </summary>
    public class SCardEnumApplets : ITokenIdentityCollector
    {
        private log4net.ILog _log;

        private TokenEnvironment _env;

        /// <summary> Конструктор </summary>
        public SCardEnumApplets(TokenEnvironment env)
        {
            _env = env;
            _log = log4net.LogManager.GetLogger("ModelLogging");
        }

        public virtual LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.needLock; }
        }

        /// <summary>
        /// One "appletID" entry per applet that the environment's applet providers find on the
        /// card, holding the applet's Id as Guid.ToString() (what BaseModelVerifier.CheckApps
        /// compares).
        /// </summary>
        public virtual INamedData[] ReadIdentityData(IReaderSession readerSession)
        {
            _log.Info("Enumerate applets");
            System.Collections.Generic.List<INamedData> result = new System.Collections.Generic.List<INamedData>();
            foreach (IApplet applet in ((IAppletProvider)_env.TokenServices).GetSCardApplets(readerSession))
                result.Add(new CIdentityData("appletID", applet.Description.Id.ToString()));
            return result.ToArray();
        }
    }
}
