using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using log4net;

namespace Aladdin.CAPI.SCard.ApduServices
{
    /// <summary>
    /// Identity collector that needs no lock. The environment argument is not stored.
    /// </summary>
    public class SCardReadATR : ITokenIdentityCollector
    {
        private log4net.ILog _log;

        /// <summary> Конструктор </summary>
        public SCardReadATR(TokenEnvironment env)
        {
            _log = log4net.LogManager.GetLogger("ModelLogging");
        }

        public virtual LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.notUsed; }
        }

        /// <summary>
        /// One "ATR" entry: the ATR of the card in the PC/SC session (SCardStatus) as upper hex
        /// without separators, as BaseModelVerifier parses it.
        /// </summary>
        public virtual INamedData[] ReadIdentityData(IReaderSession readerSession)
        {
            _log.Info("Read ATR");
            byte[] atr = ((ReaderSession)readerSession).ATR;
            return new INamedData[] { new CIdentityData("ATR", new System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary(atr).ToString()) };
        }
    }
}
