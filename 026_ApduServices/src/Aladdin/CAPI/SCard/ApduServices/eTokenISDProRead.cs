/*
 * Reads a token's unique data through eTokenISDReadHelper.ReadUniqueData, the same path as the
 * other ISD readers but without logging. It reports that no lock is needed, and read failures
 * surface as UniqueIdReadException.
 */
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using log4net;

namespace Aladdin.CAPI.SCard.ApduServices
{
    public class eTokenISDProRead : ITokenUniqueCollector
    {
        private TokenEnvironment _env;

        /// <summary> Конструктор </summary>
        public eTokenISDProRead(TokenEnvironment env)
        {
            _env = env; 
        }

        public virtual LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.notUsed; }
        }

        public virtual ITokenUniqueData Read(IReaderSession readerSession, ITokenModel model)
        {
            return eTokenISDReadHelper.ReadUniqueData(readerSession, model);
        }
    }    
}
