/*
 * Defines the numeric PKCS#11 constants, grouped by prefix into classes: CKA attribute types, CKO
 * object classes, CKR return codes, CKS session states, CKF flags and CKU user types. Const
 * repeats them under their full prefixed names and adds GOST attribute, key-type and mechanism
 * codes. PKCS11 inherits Const and nests classes that derive from the group classes, so both
 * PKCS11.CKA_CLASS and PKCS11.CKA.TOKEN resolve to the same values. The values are defined by the
 * PKCS#11 standard and are passed straight to the native module, so they must not change.
 */
namespace Aladdin.CAPI.PKCS11
{
    // Константы PKCS #11 (pkcs11t.h), сгруппированные по префиксу.

    public class CKA
    {
        /// <summary>
        /// Attribute types are CK_ULONG in the standard; they are held as uint here and widened to
        /// the native width when marshalled.
        /// </summary>
        public const uint CLASS = 0x0, TOKEN = 0x1, PRIVATE = 0x2, LABEL = 0x3, VALUE = 0x11,
            CERTIFICATE_TYPE = 0x80, ISSUER = 0x81, KEY_TYPE = 0x100, SUBJECT = 0x101, ID = 0x102,
            ENCRYPT = 0x104, DECRYPT = 0x105, WRAP = 0x106, UNWRAP = 0x107, SIGN = 0x108, VERIFY = 0x10A,
            DERIVE = 0x10C, EXTRACTABLE = 0x162, ALWAYS_AUTHENTICATE = 0x202;
    }
    public class CKO
    {
        /// <summary>
        /// Object class values, used as the value of a CKA.CLASS attribute in templates and
        /// searches.
        /// </summary>
        public const uint DATA = 0, CERTIFICATE = 1, PUBLIC_KEY = 2, PRIVATE_KEY = 3, SECRET_KEY = 4;
    }
    public class CKR
    {
        /// <summary>
        /// Return codes are int here, unlike the other groups, which are uint; Const casts them to
        /// uint so they can be compared with codes that Native.Result yields.
        /// </summary>
        public const int OK = 0, ARGUMENTS_BAD = 0x7, ATTRIBUTE_TYPE_INVALID = 0x12, ATTRIBUTE_VALUE_INVALID = 0x13,
            FUNCTION_NOT_SUPPORTED = 0x54, KEY_TYPE_INCONSISTENT = 0x63, KEY_UNEXTRACTABLE = 0x6A,
            MECHANISM_INVALID = 0x70, PIN_INCORRECT = 0xA0, PIN_LOCKED = 0xA4, TEMPLATE_INCONSISTENT = 0xD1,
            TOKEN_NOT_PRESENT = 0xE0, TOKEN_WRITE_PROTECTED = 0xE2, USER_ALREADY_LOGGED_IN = 0x100,
            USER_NOT_LOGGED_IN = 0x101, WRAPPED_KEY_INVALID = 0x110, WRAPPED_KEY_LEN_RANGE = 0x112;
    }
    public class CKS
    {
        /// <summary>
        /// Values of the state field in session info, as read into SessionInfo.State by
        /// Module.GetSessionInfo.
        /// </summary>
        public const uint RO_PUBLIC_SESSION = 0, RO_USER_FUNCTIONS = 1, RW_PUBLIC_SESSION = 2,
            RW_USER_FUNCTIONS = 3, RW_SO_FUNCTIONS = 4;
    }
    public class CKF
    {
        /// <summary>
        /// TOKEN_PRESENT is a slot-info bit, while RW_SESSION and SERIAL_SESSION are flags for
        /// opening a session; Module.OpenSession always adds SERIAL_SESSION.
        /// </summary>
        public const uint TOKEN_PRESENT = 0x1, RW_SESSION = 0x2, SERIAL_SESSION = 0x4;
    }
    public class CKU
    {
        /// <summary>
        /// User types passed to Login: SO is the administrator, USER is the normal user, and
        /// CONTEXT_SPECIFIC re-authenticates for a key whose ALWAYS_AUTHENTICATE attribute is set.
        /// </summary>
        public const uint SO = 0, USER = 1, CONTEXT_SPECIFIC = 2;
    }
    public class Constants
    {
        /// <summary>
        /// CK_BBOOL is a single byte, so boolean attribute values are written as one byte holding 0
        /// or 1.
        /// </summary>
        public const byte FALSE = 0, TRUE = 1;
    }

    /// <summary>
    /// Константы с префиксами (CKA_, CKK_, CKM_, ...), включая ГОСТ и механизмы ГОСТ 2012 (ТК 26).
    /// </summary>
    public class Const
    {
        /// <summary>
        /// The prefixed aliases point back to the group constants, so a change there carries over
        /// here.
        /// </summary>
        public const uint CKA_CLASS = CKA.CLASS, CKA_KEY_TYPE = CKA.KEY_TYPE, CKA_VALUE = CKA.VALUE,
            CKA_ENCRYPT = CKA.ENCRYPT, CKA_DECRYPT = CKA.DECRYPT, CKA_SIGN = CKA.SIGN, CKA_VERIFY = CKA.VERIFY,
            CKA_DERIVE = CKA.DERIVE, CKA_GOSTR3410_PARAMS = 0x250, CKA_GOSTR3411_PARAMS = 0x251,
            CKA_GOST28147_PARAMS = 0x252;
        public const uint CKO_PUBLIC_KEY = CKO.PUBLIC_KEY, CKO_PRIVATE_KEY = CKO.PRIVATE_KEY, CKO_SECRET_KEY = CKO.SECRET_KEY;
        /// <summary>
        /// Key types for GOST keys, used as the value of a CKA_KEY_TYPE attribute.
        /// </summary>
        public const uint CKK_GENERIC_SECRET = 0x10, CKK_GOSTR3410 = 0x30, CKK_GOSTR3411 = 0x31, CKK_GOST28147 = 0x32;
        public const uint CKF_TOKEN_PRESENT = CKF.TOKEN_PRESENT, CKF_RW_SESSION = CKF.RW_SESSION;
        /// <summary>
        /// The last three mechanism codes are above int.MaxValue, so only an unsigned type such as
        /// uint can hold them.
        /// </summary>
        public const uint CKM_GOSTR3410_KEY_PAIR_GEN = 0x1200, CKM_GOSTR3410 = 0x1201, CKM_GOSTR3410_WITH_GOSTR3411 = 0x1202,
            CKM_GOSTR3410_DERIVE = 0x1204,
            CKM_GOSTR3411 = 0x1210, CKM_GOSTR3411_HMAC = 0x1211, CKM_GOST28147_ECB = 0x1221, CKM_GOST28147 = 0x1222,
            CKM_GOST28147_MAC = 0x1223, CKM_GOST28147_KEY_WRAP = 0x1224,
            CKM_GOSTR3410_WITH_GOSTR3411_12_256 = 0xD4321008, CKM_GOSTR3411_12_256 = 0xD4321012,
            CKM_GOSTR3411_12_256_HMAC = 0xD4321014;
        /// <summary>
        /// Each alias is the matching int from CKR cast to uint; all of these values are small and
        /// positive, so the cast keeps them unchanged (PIN_INCORRECT stays 0xA0).
        /// </summary>
        public const uint CKR_ARGUMENTS_BAD = (uint)CKR.ARGUMENTS_BAD, CKR_ATTRIBUTE_VALUE_INVALID = (uint)CKR.ATTRIBUTE_VALUE_INVALID,
            CKR_KEY_TYPE_INCONSISTENT = (uint)CKR.KEY_TYPE_INCONSISTENT, CKR_KEY_UNEXTRACTABLE = (uint)CKR.KEY_UNEXTRACTABLE,
            CKR_PIN_INCORRECT = (uint)CKR.PIN_INCORRECT, CKR_TOKEN_NOT_PRESENT = (uint)CKR.TOKEN_NOT_PRESENT,
            CKR_TOKEN_WRITE_PROTECTED = (uint)CKR.TOKEN_WRITE_PROTECTED, CKR_USER_ALREADY_LOGGED_IN = (uint)CKR.USER_ALREADY_LOGGED_IN,
            CKR_USER_NOT_LOGGED_IN = (uint)CKR.USER_NOT_LOGGED_IN, CKR_WRAPPED_KEY_INVALID = (uint)CKR.WRAPPED_KEY_INVALID,
            CKR_WRAPPED_KEY_LEN_RANGE = (uint)CKR.WRAPPED_KEY_LEN_RANGE;
    }

    /// <summary>
    /// Константы под именем PKCS11: с префиксами (PKCS11.CKA_CLASS) и по группам (PKCS11.CKA.TOKEN).
    /// </summary>
    public class PKCS11 : Const
    {
        /// <summary>
        /// Each nested class inherits its namesake, so its constants can be reached through PKCS11.
        /// Only CKA, CKF, CKU, Constants and Const are nested here, so CKO, CKR and CKS are reached
        /// only through their own classes or the prefixed names.
        /// </summary>
        public new class CKA : Aladdin.CAPI.PKCS11.CKA {}
        public new class CKF : Aladdin.CAPI.PKCS11.CKF {}
        public new class CKU : Aladdin.CAPI.PKCS11.CKU {}
        public new class Constants : Aladdin.CAPI.PKCS11.Constants {}
        public new class Const : Aladdin.CAPI.PKCS11.Const {}
    }
}
