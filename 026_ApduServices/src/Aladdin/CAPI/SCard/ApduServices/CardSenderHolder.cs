using System;
using Aladdin.CAPI.SCard.Apdu;

namespace Aladdin.CAPI.SCard.ApduServices
{
    #region "CardSenderHolder"
    /// <summary>
    /// sends APDU commands of the services to the card through the reader session
    /// </summary>
    public partial class CardSenderHolder
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="session">reader session; it stays owned by the caller</param>
        public CardSenderHolder(IReaderSession session)
        {
            m_pSCard = session;
        }

        /// <summary>
        /// reader of the session
        /// </summary>
        public IReader Reader { get { return m_pSCard.Reader; } }

        /// <summary>
        /// send command, the answer holds the data and the status word (at most 256 bytes of data)
        /// </summary>
        public byte[] SendCommand(byte[] command)
        {
            return SendCommand(command, (int)CApduConstants.TApduConstants.MAX_RAPDU_SIZE + (int)CApduConstants.TApduConstants.ERROR_CODE_SIZE);
        }

        /// <summary>
        /// send command with the size limit of the answer
        /// </summary>
        public byte[] SendCommand(byte[] command, int max)
        {
            return m_pSCard.SendCommand(command, max);
        }

        /// <summary>
        /// send command, throw CApduException when the status word is not success
        /// </summary>
        /// <returns>answer without the status word</returns>
        internal byte[] Transmit(byte[] command)
        {
            byte[] answer = SendCommand(command);
            // a short answer has no status word
            if (answer == null || answer.Length < 2)
                throw new CApduException(CApduConstants.TApduErrorCodes.UNKNOWN);
            m_errors.ThrowError(m_errors.ExtractErrorCode(answer));
            byte[] data = new byte[answer.Length - 2];
            Array.Copy(answer, data, data.Length);
            return data;
        }

        /// <summary>
        /// status word of the answer (0 when the answer is shorter than a status word)
        /// </summary>
        internal ushort StatusOf(byte[] answer)
        {
            return (answer == null || answer.Length < 2) ? (ushort)0 : m_errors.ExtractErrorCode(answer);
        }

        /// <summary>
        /// the session belongs to the caller: only the reference is dropped
        /// </summary>
        private void ReleaseResources()
        {
            m_pSCard = null;
        }

        //status words of ISO 7816-4
        private readonly IApduError m_errors = new CBaseErrorApp();
    } // class CardSenderHolder
    #endregion //CardSenderHolder
}
