/*
 * Read-only snapshot of one authenticator: whether it is set, plus its current and maximum error
 * counts. Only code in this assembly can construct it, and the setters are private.
 */
using System;

namespace MelmeLin.CAPI.Adapter.Model
{
    /// <summary>
    /// Status of the authentication object
    /// </summary>
    public class AuthenticatorStatus
    {
        internal AuthenticatorStatus(Boolean isSet, UInt32 maxErrCnt, UInt32 errCnt)
        {
            IsSet = isSet;
            MaxErrorCount = maxErrCnt;
            ErrorCount = errCnt;
        }

        public Boolean IsSet { get; private set; }
        public UInt32 MaxErrorCount { get; private set; }
        public UInt32 ErrorCount { get; private set; }
    }
}
