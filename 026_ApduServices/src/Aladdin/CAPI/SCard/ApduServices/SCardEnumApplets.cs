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
            get { return LockRequierdEnum.RequiredDuringAllOperations; }
        }
    }
}
