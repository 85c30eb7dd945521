/*
 * Collects dotted-decimal object identifier strings as public constants for the GOST R 34.10-2001
 * signature, the GOST R 34.11-94 hash and its HMAC, and GOST 28147-89 encryption and MAC.
 */
namespace Aladdin.ASN1.GOST
{
    ///////////////////////////////////////////////////////////////////////////
    // Идентификаторы алгоритмов ГОСТ (RFC 4357)
    ///////////////////////////////////////////////////////////////////////////
    public static class OID
    {
        public const string GOSTR3410_2001    = "1.2.643.2.2.19"; 
        /// <summary>
        /// The same string the CSP signature classes use as their default HashOID.
        /// </summary>
        public const string GOSTR3411_94      = "1.2.643.2.2.9"; 
        public const string GOSTR3411_94_HMAC = "1.2.643.2.2.10"; 
        public const string GOST28147         = "1.2.643.2.2.21"; 
        public const string GOST28147_IMIT    = "1.2.643.2.2.22"; 
    }
}
