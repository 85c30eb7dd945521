using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using log4net;

namespace Aladdin.CAPI.SCard.ApduServices
{
    /// <summary>
    /// Unique-data collector that keeps the environment and needs no lock.
    /// </summary>
    public class eTokenSerialTokenRead : ITokenUniqueCollector
    {
        private log4net.ILog _log;

        private TokenEnvironment _env;

        /// <summary> Конструктор </summary>
        public eTokenSerialTokenRead(TokenEnvironment env)
        {
            _env = env;
            _log = log4net.LogManager.GetLogger("ModelLogging");
        }

        public virtual LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.notUsed; }
        }

        /// <summary>
        /// The eToken command set for this read is not in the sources (it was in the native
        /// libapdu), so the read ends in SerialReadException.
        /// </summary>
        public virtual ITokenUniqueData Read(IReaderSession readerSession, ITokenModel model)
        {
            _log.Info("Read serial");
            throw new SerialReadException(new System.NotSupportedException());
        }
    }
}
