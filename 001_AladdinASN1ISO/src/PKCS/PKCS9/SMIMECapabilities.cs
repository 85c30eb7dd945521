/*
 * Represents a sequence of SMIMECapability elements, with lookup of a capability by its algorithm
 * object identifier string.
 */
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKCS.PKCS9
{
    public class SMIMECapabilities : Sequence<SMIMECapability>
    {
        [Debug(Name = "SMIMECapabilities")]
        public SMIMECapabilities(IEncodable encodable) : base(encodable) {}

        [Debug(Name = "SMIMECapabilities")]
        public SMIMECapabilities(params SMIMECapability[] values) : base(values) {}

        public SMIMECapability this[string oid]
        {
            get
            {
                // Scans in order and returns the first match, so with duplicate identifiers the
                // earliest one wins. It returns null when the sequence is empty or nothing
                // matches.
                foreach (SMIMECapability capability in this) 
                {
                    if (capability.Algorithm.Value == oid) return capability;
                }
                return null;
            }
        }
    }
}
