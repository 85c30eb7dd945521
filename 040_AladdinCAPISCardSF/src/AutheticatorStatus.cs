/*
 * Holds whether an authenticator is set, plus its error count and limit.
 */
using System;

namespace Aladdin.CAPI.SCard.SF
{
    internal class AutheticatorStatus : IAutheticatorStatus
    {
        public Boolean IsSet { get; set; }
        public uint MaxErrorCount { get; set; }
        public uint ErrorCount { get; set; }
    }
}
