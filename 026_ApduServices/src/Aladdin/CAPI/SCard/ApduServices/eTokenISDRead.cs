/*
 * Reads a token's unique data through eTokenISDReadHelper.ReadUniqueData, which selects the ISD
 * and takes serial number and production date from its production data, tagged with the model
 * name. Unlike the JaCarta and Pro readers it asks for a lock (needLock).
 */
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using log4net;

namespace Aladdin.CAPI.SCard.ApduServices
{
    public class eTokenISDRead : ITokenUniqueCollector
    {
        private log4net.ILog _log;

        private TokenEnvironment _env;

        /// <summary> Конструктор </summary>
        public eTokenISDRead(TokenEnvironment env)
        {
            _env = env;
            _log = log4net.LogManager.GetLogger("ModelLogging");            
        }

        public virtual LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.needLock; }
        }

        public virtual ITokenUniqueData Read(IReaderSession readerSession, ITokenModel model)
        {
            _log.Info("Read ISD data");
            return eTokenISDReadHelper.ReadUniqueData(readerSession, model);
        }
    }    
}
