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
            get { return LockRequierdEnum.notUsed; }
        }

        /// <summary>
        /// The eToken command set for this read is not in the sources (it was in the native
        /// libapdu), so the read ends in CollectIdentityException.
        /// </summary>
        public virtual INamedData[] ReadIdentityData(IReaderSession readerSession)
        {
            _log.Info("Read token properties");
            throw new CollectIdentityException(new System.NotSupportedException());
        }
    }
}
