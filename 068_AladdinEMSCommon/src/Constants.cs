/*
 * Shared constants: OID strings named for certificate usages and extensions, and an application
 * identifier held as both a string and a Guid.
 */
using System;

namespace Aladdin.EMS.Common
{
    public static class Constants
    {
        public const String ENROLL_AGENT_EXTENSION_OID = "1.3.6.1.4.1.311.20.2.1";

        public const String EMS_OPERATOR_EXTENSION_OID = "1.2.643.25.100.1.1";

        public const String CLIENT_AUTH_EXTENSION_OID = "1.3.6.1.5.5.7.3.2";

        public const String SECURE_EMAIL_OID = "1.3.6.1.5.5.7.3.4";

        public const String ApplicationIdentificator = "E9AD8886-8932-4FA3-A259-20CFA1B5ADEC";
        /// <summary>
        /// Parsed once from the string above at type initialization, so both forms always agree.
        /// </summary>
        public static readonly Guid ApplicationIdentificatorGuid = Guid.Parse(ApplicationIdentificator);
    }
}
