/*
 * Reports token information for the applet through PKCS#11. Standard C_GetTokenInfo data supplies
 * the label, versions, serial and lock flags, while the extended token information supplies the
 * class, colour, memory and retry counters. Every query resolves the reader's slot anew and asks
 * the module again, so nothing is cached between calls. Writing the label needs the auth service's
 * open PKCS#11 session. Subclasses supply the display name and the service description.
 */
using System;
using System.Globalization;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.RuToken.Localization;

namespace Aladdin.CAPI.SCard.RuToken
{
    ///////////////////////////////////////////////////////////////////////////
    // Сервис информации об аплете через PKCS11 (стандартная и расширенная
    // информация о токене)
    ///////////////////////////////////////////////////////////////////////////
    public abstract class CBaseRtPkcs11Info : IAppletInfo, IAppletServiceDescription
    {
        protected readonly log4net.ILog m_logger = log4net.LogManager.GetLogger("ServicesLogging");
        protected readonly CBaseRtPkcs11Module m_rtpkcs11_module;
        protected readonly IReaderSession m_reader_session;
        /// <summary>
        /// May be null, in which case setting the label always throws.
        /// </summary>
        protected readonly IAppletAuth m_auth_service;

        // конструкторы
        public CBaseRtPkcs11Info(CBaseRtPkcs11Module rtpkcs11_module)
        {
            // With this constructor there is no reader session, so any query that needs SlotId
            // throws.
            m_rtpkcs11_module = rtpkcs11_module;
        }
        public CBaseRtPkcs11Info(CBaseRtPkcs11Module rtpkcs11_module,
            IReaderSession reader_session, IAppletAuth auth_service)
        {
            m_rtpkcs11_module = rtpkcs11_module;
            m_reader_session = reader_session;
            m_auth_service = auth_service;
        }

        // слот считывателя
        protected uint SlotId
        {
            get
            {
                // Without a reader session or reader there is no slot to query, so an exception is
                // raised instead.
                if (m_reader_session == null || m_reader_session.Reader == null)
                    throw new Exception(Message.E_READER_SESSION_IS_NOT_DEFINED);
                return m_rtpkcs11_module.GetSlotIdByReaderName(m_reader_session.Reader.Name);
            }
        }
        /// <summary>
        /// Each access calls the module again; a method that reads two fields therefore makes two
        /// queries.
        /// </summary>
        protected TokenInfo TokenInfo { get { return m_rtpkcs11_module.GetTokenInfo(SlotId); } }
        protected CK_TOKEN_INFO_EXTENDED TokenInfoEx { get { return m_rtpkcs11_module.GetTokenInfoEx(SlotId); } }

        // модель токена
        public string GetModelName() { return TokenInfo.ID.Model.TrimEnd(' ', '\0'); }

        // класс токена (TOKEN_CLASS_* rtpkcs11t.h)
        public TokenType GetTokenClass()
        {
            // Maps the numeric token class to TokenType; any unlisted value, for example 0x05,
            // becomes Unknown.
            switch (TokenInfoEx.ulTokenClass)
            {
                case 0x00: return TokenType.RuTokenS;
                case 0x01: return TokenType.RuTokenECP;
                case 0x02: return TokenType.RuTokenLITE;
                case 0x03: return TokenType.RuTokenWEB;
                case 0x04: return TokenType.RuTokenPINPAD;
                case 0x09: return TokenType.RuTokenECPDUAL;
                default: return TokenType.Unknown;
            }
        }

        #region IAppletServiceDescription
        public abstract string DisplayName(CultureInfo culture);
        public virtual Type ServiceType { get { return typeof(IAppletInfo); } }
        #endregion

        #region IAppletService
        public abstract IAppletServiceDescription Description { get; }
        public virtual void Select() {}
        #endregion

        #region IAppletInfo
        /// <summary>
        /// Always false in this base class.
        /// </summary>
        public virtual bool IsChallRespInit { get { return false; } }
        /// <summary>
        /// Trailing spaces and NULs from the fixed-width 32-byte PKCS#11 label are removed.
        /// </summary>
        public virtual string label() { return TokenInfo.Label.TrimEnd(' ', '\0'); }

        // метка пишется в сеансе администратора сервиса аутентификации
        public virtual void label(byte[] label)
        {
            // The label can be written only through a CPkcs11Auth, because its Pkcs11Session is
            // used for the write; any other auth service, or none, throws.
            CPkcs11Auth auth = m_auth_service as CPkcs11Auth;
            if (auth == null) throw new InvalidOperationException(Message.E_NO_AUTHENTICATORS_SELECTED);
            m_rtpkcs11_module.SetLabel(auth.Pkcs11Session, label);
        }
        /// <summary>
        /// Reads the token-info flag that requires a change of the user PIN.
        /// </summary>
        public virtual bool? isEnforcedPinChange() { return TokenInfo.UserPinToBeChange; }
        /// <summary>
        /// Neither enforcing a PIN change nor a FIPS query is available here; both always throw.
        /// </summary>
        public virtual void enforcePinChange(bool enablePinChange) { throw new NotSupportedException(); }
        public virtual bool isFips() { throw new NotSupportedException(); }
        public virtual byte[] version(TInfoType type)
        {
            // TInfoType.hardware selects the hardware version; any other value selects the
            // firmware version.
            Aladdin.CAPI.PKCS11.Version ver = (type == TInfoType.hardware) ?
                TokenInfo.HardwareVersion : TokenInfo.FirmwareVersion;
            // Returns two bytes, major then minor.
            return new byte[] { ver.Major, ver.Minor };
        }
        /// <summary>
        /// Example: version bytes {2, 5} give "2.5".
        /// </summary>
        public virtual string hardwareVersion() { byte[] v = version(TInfoType.hardware); return v[0] + "." + v[1]; }
        public virtual string softwareVersion() { byte[] v = version(TInfoType.software); return v[0] + "." + v[1]; }
        public virtual byte[] id(TInfoType type)
        {
            // The hardware id is the serial number from the extended information; any other type
            // gives the serial field from standard token info.
            return (type == TInfoType.hardware) ? TokenInfoEx.serialNumber : TokenInfo.ID.SerialNumber;
        }
        /// <summary>
        /// Hex digits without separators. Example: bytes 01 AB give "01AB".
        /// </summary>
        public virtual string hardwareId() { return BitConverter.ToString(id(TInfoType.hardware)).Replace("-", ""); }
        /// <summary>
        /// The standard serial field is text padded with spaces or NULs, so it is decoded as ASCII
        /// and trimmed.
        /// </summary>
        public virtual string softwareId() { return System.Text.Encoding.ASCII.GetString(id(TInfoType.software)).TrimEnd(' ', '\0'); }
        public virtual uint color() { return TokenInfoEx.ulBodyColor; }
        public virtual uint memoryFree() { return TokenInfoEx.ulFreeMemory; }
        public virtual uint memoryTotal() { return TokenInfoEx.ulTotalMemory; }
        /// <summary>
        /// The retry counters come from the extended information and are never null here.
        /// </summary>
        public virtual uint? UserPINTrysMax() { return TokenInfoEx.ulMaxUserRetryCount; }
        public virtual uint? UserPINTrysCurrent() { return TokenInfoEx.ulUserRetryCountLeft; }
        /// <summary>
        /// Biometric data is not available, so both biometric values are always null.
        /// </summary>
        public virtual uint? UserBioTrysMax() { return null; }
        public virtual uint? UserBioTrysCurrent() { return null; }
        public virtual uint? AdminPINTrysMax() { return TokenInfoEx.ulMaxAdminRetryCount; }
        public virtual uint? AdminPINTrysCurrent() { return TokenInfoEx.ulAdminRetryCountLeft; }
        public virtual bool? UserIsLocked() { return TokenInfo.UserPinLocked; }
        public virtual bool? UserBioIsLocked() { return null; }
        /// <summary>
        /// Administrator lock status is the SO-PIN-locked flag from standard token info.
        /// </summary>
        public virtual bool? AdminIsLocked() { return TokenInfo.SoPinLocked; }
        #endregion
    }
}
