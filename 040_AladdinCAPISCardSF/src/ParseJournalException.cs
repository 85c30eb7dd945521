/*
 * Signals that a journal cannot be parsed or that it returned fewer records than were requested.
 */
using System;

namespace Aladdin.CAPI.SCard.SF
{
    public class ParseJournalException : Exception
    {
        public ParseJournalException(String message) : base(message) { }
    }
}
