/*
 * Declares the numeric CryptoAPI values this code passes to native calls: provider type codes,
 * algorithm identifiers for hashes and for RSA, DSS and DH keys, and flags that pick the
 * current-user or the local-machine system store.
 */
namespace Aladdin.CAPI.ANSI.Microsoft.CSP
{
    ///////////////////////////////////////////////////////////////////////////
    // Типы провайдеров (PROV_*)
    ///////////////////////////////////////////////////////////////////////////
    public enum PROV : uint
    {
        /// <summary>
        /// The values are cast to uint and passed unchanged to CryptoAPI, so each must equal the
        /// native constant of the same name.
        /// </summary>
        RSA_FULL = 1,
        DSS_DH   = 13,
        RSA_AES  = 24
    }
    ///////////////////////////////////////////////////////////////////////////
    // Идентификаторы алгоритмов (CALG_*)
    ///////////////////////////////////////////////////////////////////////////
    public enum CALG_ID : uint
    {
        /// <summary>
        /// The hash classes cast these to uint in Construct to choose the algorithm of the hash
        /// object.
        /// </summary>
        CALG_MD2       = 0x8001,
        CALG_MD5       = 0x8003,
        CALG_SHA       = 0x8004,
        CALG_SHA_256   = 0x800C,
        CALG_SHA_384   = 0x800D,
        CALG_SHA_512   = 0x800E,
        /// <summary>
        /// ImportKeyPair chooses between RSA_SIGN and RSA_KEYX by the key type and uses DSS_SIGN
        /// for any DSA key.
        /// </summary>
        CALG_RSA_SIGN  = 0x2400,
        CALG_RSA_KEYX  = 0xA400,
        CALG_DSS_SIGN  = 0x2200,
        CALG_DH_SF     = 0xAA01
    }
    ///////////////////////////////////////////////////////////////////////////
    // Флаги системных хранилищ сертификатов
    ///////////////////////////////////////////////////////////////////////////
    public static class NS
    {
        /// <summary>
        /// These are values of the kind that the flags argument of the CertificateStore constructor
        /// carries into CertOpenStore.
        /// </summary>
        public const uint CERT_SYSTEM_STORE_CURRENT_USER  = 0x00010000;
        public const uint CERT_SYSTEM_STORE_LOCAL_MACHINE = 0x00020000;
    }
}
