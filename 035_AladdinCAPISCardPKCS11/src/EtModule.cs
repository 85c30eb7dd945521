/*
 * Wraps a PKCS#11 module, loaded by the base class, to change the user PIN and read a token's PIN
 * policy. Each public operation opens its own read-write serial session on the given slot and
 * closes it in a finally block, so no session state is kept between calls. The PIN policy is read
 * from a single hardware-feature object of the vendor PIN-policy type. Shorter attribute lists are
 * requested until one is accepted, and the raw bytes are converted into an EtPinPolicy value.
 * Unblocking is not offered and always throws.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using log4net;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.PKCS11
{
    public class EtModule : Module
    {
        // константы
        private const uint CKF_SERIAL_SESSION = 0x00000004;
        /// <summary>
        /// Session flags are ORed together when a session is opened; PKCS#11 expects the serial
        /// flag in every session open.
        /// </summary>
        private const uint CKF_RW_SESSION = 0x00000002;
        /// <summary>
        /// CKR_PIN_INVALID is rewrapped in SetPin, and CKR_ATTRIBUTE_TYPE_INVALID drives the
        /// attribute fallback in GetPinPolicy.
        /// </summary>
        private const uint CKR_PIN_INVALID = 0x000000A1;
        private const uint CKR_PIN_LEN_RANGE = 0x000000A2;
        private const uint CKR_ATTRIBUTE_TYPE_INVALID = 0x00000012;
        /// <summary>
        /// Search template values: objects of class hardware feature whose feature type is the
        /// vendor PIN-policy code.
        /// </summary>
        private const uint CKA_CLASS = 0x00000000;
        private const uint CKA_HW_FEATURE_TYPE = 0x00000300;
        private const uint CKO_HW_FEATURE = 0x00000005;
        private const uint ETCKH_PIN_POLICY = 0x80005003;
        // перечисления
        private enum AttributeTypeEnum: uint
        {
            /// <summary>
            /// Vendor attribute codes lie in the PKCS#11 vendor-defined range from 0x80000000 up.
            /// The enum order differs from the request order in GetPinPolicy, and the Take counts
            /// there depend on the request order.
            /// </summary>
            ETCKA_PIN_POLICY_TYPE =  0x80001201,
            ETCKA_PIN_MIN_AGE     =  0x80001205,
            ETCKA_PIN_MAX_AGE     =  0x80001204,
            ETCKA_PIN_WARN_PERIOD =  0x80001206,
            ETCKA_PIN_MIN_LEN     =  0x80001202,
            ETCKA_PIN_HISTORY_SIZE = 0x80001207,
            ETCKA_PIN_MAX_REPEATED = 0x80001209,
            ETCKA_PIN_MIX_CHARS    = 0x80001203,
            ETCKA_PIN_NUMBERS      = 0x8000120A,
            ETCKA_PIN_UPPER_CASE   = 0x8000120B,
            ETCKA_PIN_LOWER_CASE   = 0x8000120C,
            ETCKA_PIN_SPECIAL      = 0x8000120D,
            ETCKA_PIN_MIX_LEVEL    = 0x8000120E
        };
        // закрытые переменные
        private readonly log4net.ILog m_Logger;
        // закрытые свойства
        protected log4net.ILog Logger
        {
            [DebugAspect]
            get { return m_Logger; }
        }
        // конструктор
        [DebugAspect]
        public EtModule() : base("etPKCS11.dll") 
        {
            // The logger is looked up by name, not by type, so output goes to the shared named
            // logger.
            m_Logger = LogManager.GetLogger("ServicesLogging");
        }
        // разблокировать пин-код
        [DebugAspect]
        public void UnblockUserPin(uint slot)
        {
            // выбросить исключение
            throw new NotSupportedException(Localization.Message.E_NOT_SUPPORTED_FOR_APPLET);
        }
        // сменить пин-код
        [DebugAspect]
        public void SetPin(uint slot, string oldPin, string newPin)
        {
            // открыть сессию со смарт-картой
            uint session = OpenSession(slot, CKF_RW_SESSION | CKF_SERIAL_SESSION);
            // The try/finally makes CloseSession run whether SetPIN succeeds or throws.
            try
            {
                // сменить пин-код пользователя
                try { SetPIN(session, oldPin, newPin); }
                catch (PKCS11Exception e)
                {
                    // Only CKR_PIN_INVALID is rewrapped: it keeps the same error code but carries
                    // the PIN-history message. Any other PKCS#11 error is rethrown unchanged by
                    // the bare throw, which keeps its stack trace.
                    if (e.ErrorCode == CKR_PIN_INVALID)
                       throw new PKCS11Exception(CKR_PIN_INVALID, Localization.Message.E_PIN_HISTORY);
                    throw;
                }
            }
            // закрыть сессию со смарт-картой
            finally { CloseSession(session); }
        }
        // получить политику использования пин-кода
        [DebugAspect]
        public EtPinPolicy GetPinPolicy(uint slot)
        {
            uint session = OpenSession(slot, CKF_RW_SESSION | CKF_SERIAL_SESSION);
            try
            {
                // Starts as default(EtPinPolicy); that value is returned unchanged when the policy
                // object is not found.
                EtPinPolicy pinPolicy = default(EtPinPolicy);
                try
                {
                    IAttribute[] attrsSearch =
                    {
                        new Aladdin.CAPI.PKCS11.Attribute(CKA_CLASS, CKO_HW_FEATURE),
                        new Aladdin.CAPI.PKCS11.Attribute(CKA_HW_FEATURE_TYPE, ETCKH_PIN_POLICY)
                    };
                    uint[] pinPlcyObjs = FindObjects(session, attrsSearch);
                    // Zero matches and several matches are both treated as not found. The
                    // exception is caught at the end of the method, so the caller gets the default
                    // policy rather than an error.
                    if (pinPlcyObjs.Length != 1)
                        throw new ObjectNotFoundException(Localization.Message.E_PIN_POLICY_FILE_NOT_FOUND);
                    // Order matters here. The first 11 entries omit only MIX_LEVEL, and the first
                    // 6 are the five numeric limits plus MIX_CHARS; these are the shorter lists
                    // tried below.
                    List<uint> reqTypes = new List<uint>
                    {
                        (uint)AttributeTypeEnum.ETCKA_PIN_MIN_AGE,
                        (uint)AttributeTypeEnum.ETCKA_PIN_MAX_AGE,
                        (uint)AttributeTypeEnum.ETCKA_PIN_WARN_PERIOD,
                        (uint)AttributeTypeEnum.ETCKA_PIN_MIN_LEN,
                        (uint)AttributeTypeEnum.ETCKA_PIN_HISTORY_SIZE,
                        (uint)AttributeTypeEnum.ETCKA_PIN_MIX_CHARS,
                        (uint)AttributeTypeEnum.ETCKA_PIN_MAX_REPEATED,
                        (uint)AttributeTypeEnum.ETCKA_PIN_NUMBERS,
                        (uint)AttributeTypeEnum.ETCKA_PIN_UPPER_CASE,
                        (uint)AttributeTypeEnum.ETCKA_PIN_LOWER_CASE,
                        (uint)AttributeTypeEnum.ETCKA_PIN_SPECIAL,
                        (uint)AttributeTypeEnum.ETCKA_PIN_MIX_LEVEL
                    };
                    IAttribute[] policyAttrs = null;
                    try
                    {
                        policyAttrs = GetAttributes(session, pinPlcyObjs[0],
                            reqTypes.ToArray()
                        ); 
                    }
                    catch (PKCS11Exception e)
                    {
                        // Only an unknown attribute type triggers the fallback, and any other
                        // error propagates. policyAttrs stays null to mark that the full request
                        // failed.
                        if (e.ErrorCode != CKR_ATTRIBUTE_TYPE_INVALID)
                            throw;
                    }
                    if (policyAttrs == null)
                    {
                        try
                        {
                            // Second try, dropping only MIX_LEVEL.
                            policyAttrs = GetAttributes(session, pinPlcyObjs[0],reqTypes.Take(11).ToArray());
                        }
                        catch (PKCS11Exception e)
                        {
                            if (e.ErrorCode != CKR_ATTRIBUTE_TYPE_INVALID)
                                throw;
                        }
                    }
                    // Last try, with six types. There is no catch here, so a
                    // CKR_ATTRIBUTE_TYPE_INVALID on this call leaves the method as an exception.
                    if (policyAttrs == null)
                        policyAttrs = GetAttributes(session, pinPlcyObjs[0], reqTypes.Take(6).ToArray());

                    // Each limit is read as a 32-bit unsigned integer from the first four value
                    // bytes in machine byte order; for example, bytes 05 00 00 00 give 5 on a
                    // little-endian host.
                    pinPolicy.MinPinAge = BitConverter.ToUInt32(
                        Array.Find(policyAttrs, a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_MIN_AGE).Value, 0);

                    pinPolicy.MaxPinAge = BitConverter.ToUInt32(
                        Array.Find(policyAttrs, a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_MAX_AGE).Value, 0);

                    pinPolicy.WarnPeriod = BitConverter.ToUInt32(
                                            Array.Find(policyAttrs, a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_WARN_PERIOD).Value, 0);

                    pinPolicy.MinPinLen = BitConverter.ToUInt32(
                                           Array.Find(policyAttrs, a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_MIN_LEN).Value, 0);

                    pinPolicy.HistorySize = BitConverter.ToUInt32(
                                             Array.Find(policyAttrs, a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_HISTORY_SIZE).Value, 0);

                    // MAX_REPEATED is seventh in the request list, so it is absent after the
                    // six-type fallback; the null check then leaves MaxRepeated at its default.
                    IAttribute maxRepeatedAttr = Array.Find(policyAttrs, a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_MAX_REPEATED);
                    if (maxRepeatedAttr != null)
                        pinPolicy.MaxRepeated = BitConverter.ToUInt32(maxRepeatedAttr.Value, 0);

                    // ToBoolean yields true when the first value byte is nonzero.
                    pinPolicy.MixChars = BitConverter.ToBoolean(
                                          Array.Find(policyAttrs, a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_MIX_CHARS).Value, 0);
                    // With only 6 or 11 attributes read, a type the token did not report is not
                    // found and its value stays at the default.
                    if (pinPolicy.MixChars == false)
                    {
                        // Each restriction is the attribute's first byte cast to the enum, and a
                        // missing attribute gives 0 through the null-coalescing fallback.
                        pinPolicy.Numbers = (PinPolicyRestrictionType)(Array.Find(policyAttrs,
                            a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_NUMBERS)?.Value[0] ?? 0);
                        pinPolicy.UpperCase = (PinPolicyRestrictionType)(Array.Find(policyAttrs,
                            a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_UPPER_CASE)?.Value[0] ?? 0);
                        pinPolicy.LowerCase = (PinPolicyRestrictionType)(Array.Find(policyAttrs,
                            a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_LOWER_CASE)?.Value[0] ?? 0);
                        pinPolicy.Special = (PinPolicyRestrictionType)(Array.Find(policyAttrs,
                            a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_SPECIAL)?.Value[0] ?? 0);
                        // Per-class restrictions govern this case, so the mix level is set to
                        // DONOTCARE.
                        pinPolicy.MixLevel = PinPolicyMixLevel.DONOTCARE;
                    }
                    else
                    {
                        // With mixing required, MixLevel comes from MIX_LEVEL when present, which
                        // only the full 12-type request returns; otherwise it keeps its default.
                        // The per-class restrictions below are all set to NOT_USED.
                        IAttribute mixLevelAttr = Array.Find(policyAttrs,
                            a => a.Type == (uint)AttributeTypeEnum.ETCKA_PIN_MIX_LEVEL);
                        if (mixLevelAttr != null)
                            pinPolicy.MixLevel = (PinPolicyMixLevel)BitConverter.ToUInt32(mixLevelAttr.Value, 0);
                        pinPolicy.Numbers = PinPolicyRestrictionType.NOT_USED;
                        pinPolicy.UpperCase = PinPolicyRestrictionType.NOT_USED;
                        pinPolicy.LowerCase = PinPolicyRestrictionType.NOT_USED;
                        pinPolicy.Special = PinPolicyRestrictionType.NOT_USED;
                    }
                }
                catch (ObjectNotFoundException) {}
                return pinPolicy;
            }
            finally
            {
                // Runs after the return value is computed and also on any exception, so the
                // session opened above is closed on every path out of the method.
                CloseSession(session);
            }
        }
    }
}
