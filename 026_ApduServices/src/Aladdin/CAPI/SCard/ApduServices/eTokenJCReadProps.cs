using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using log4net;

namespace Aladdin.CAPI.SCard.ApduServices
{
    /// <summary>
    /// Identity collector that needs no lock. The environment argument is not stored.
    /// </summary>
    public class eTokenJCReadProps : ITokenIdentityCollector
    {
        private log4net.ILog _log;

        /// <summary> Конструктор </summary>
        public eTokenJCReadProps(TokenEnvironment env)
        {
            _log = log4net.LogManager.GetLogger("ModelLogging");
        }

        public virtual LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.NotRequired; }
        }
    }
}
