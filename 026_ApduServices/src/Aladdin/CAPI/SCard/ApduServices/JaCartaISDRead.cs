/*
 * Collects a token's unique data by delegating to eTokenISDReadHelper.ReadUniqueData, which reads
 * the card's production data and builds serial, production date and model name; failures come back
 * as UniqueIdReadException. The collector reports that no lock is needed.
 */
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using log4net;


namespace Aladdin.CAPI.SCard.ApduServices
{
    public class JaCartaISDRead : ITokenUniqueCollector
    {
        private log4net.ILog _log;

        private TokenEnvironment _env;

        /// <summary> Конструктор </summary>
        public JaCartaISDRead(TokenEnvironment env)
        {
            _env = env;
            _log = log4net.LogManager.GetLogger("ModelLogging");
        }

        public virtual LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.notUsed; }
        }

        public virtual ITokenUniqueData Read(IReaderSession readerSession, ITokenModel model)
        {
            _log.Info("Read ISD data");
            return eTokenISDReadHelper.ReadUniqueData(readerSession, model);
        }
    }
}
