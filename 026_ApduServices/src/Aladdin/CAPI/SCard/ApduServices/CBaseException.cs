/*
 * Exception that keeps a numeric code and builds its message by filling a localized format string
 * with the given text and that code.
 */
using System;
using System.Text;

namespace Aladdin.CAPI.SCard.ApduServices
{
    public class CBaseException : Exception
    {
        private UInt32 m_code;

        public CBaseException(string message, UInt32 code)
            : base(string.Format(Localizator.GetString("ERROR_MESSAGE_FORMAT"),
                message, code))
        {
            this.m_code = code;
        }

        public UInt32 Code { get { return m_code; } }
    }
}
