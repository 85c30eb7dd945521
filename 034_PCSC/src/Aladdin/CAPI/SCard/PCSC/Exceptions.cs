/*
 * Exception types for failed PC/SC calls: a base type that keeps the raw return code, and one
 * subclass per wrapped function that fixes that function's name in the message. Callers can catch
 * PCSCException to handle any of these failures, or a specific subclass to handle one call, and
 * then read ErrorCode. SCardInvalidScopeException derives from ArgumentException instead, so
 * catching PCSCException does not catch it.
 */
using System;

namespace Aladdin.CAPI.SCard.PCSC
{
    /// <summary>
    /// Ошибка функции PC/SC; ErrorCode - ее код возврата (SCARD_E_*, SCARD_W_*).
    /// </summary>
    public class PCSCException : Exception
    {
        /// <summary>
        /// The code is formatted as eight uppercase hex digits, so function "SCardConnect" with
        /// code 16 gives "SCardConnect failed: 0x00000010", and a negative code such as -1 shows as
        /// its two's-complement bits, "0xFFFFFFFF".
        /// </summary>
        public PCSCException(string function, int code)
            : base(String.Format("{0} failed: 0x{1:X8}", function, code))
        {
            this.ErrorCode = code;
        }
        /// <summary>
        /// The private setter means the code is set only by the constructor.
        /// </summary>
        public int ErrorCode { get; private set; }
    }

    // область видимости, которой нет у PC/SC
    public class SCardInvalidScopeException : ArgumentException { }

    /// <summary>
    /// Each subclass below only passes its function name to the base constructor, so the message is
    /// the only difference between them.
    /// </summary>
    public class SCardEstablishContextException : PCSCException
    {
        public SCardEstablishContextException(int code) : base("SCardEstablishContext", code) { }
    }
    public class SCardReleaseContextException : PCSCException
    {
        public SCardReleaseContextException(int code) : base("SCardReleaseContext", code) { }
    }
    public class SCardListReadersException : PCSCException
    {
        public SCardListReadersException(int code) : base("SCardListReaders", code) { }
    }
    public class SCardListCardsException : PCSCException
    {
        public SCardListCardsException(int code) : base("SCardListCards", code) { }
    }
    public class SCardGetStatusChangeException : PCSCException
    {
        public SCardGetStatusChangeException(int code) : base("SCardGetStatusChange", code) { }
    }
    public class SCardConnectException : PCSCException
    {
        public SCardConnectException(int code) : base("SCardConnect", code) { }
    }
    public class SCardDisconnectException : PCSCException
    {
        public SCardDisconnectException(int code) : base("SCardDisconnect", code) { }
    }
    public class SCardBeginTransactionException : PCSCException
    {
        public SCardBeginTransactionException(int code) : base("SCardBeginTransaction", code) { }
    }
    public class SCardEndTransactionException : PCSCException
    {
        public SCardEndTransactionException(int code) : base("SCardEndTransaction", code) { }
    }
    public class SCardStatusException : PCSCException
    {
        public SCardStatusException(int code) : base("SCardStatus", code) { }
    }
    public class SCardTransmitException : PCSCException
    {
        public SCardTransmitException(int code) : base("SCardTransmit", code) { }
    }
    public class SCardControlException : PCSCException
    {
        public SCardControlException(int code) : base("SCardControl", code) { }
    }
}
