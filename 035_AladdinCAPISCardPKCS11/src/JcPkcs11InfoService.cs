/*
 * Reports information about a smart-card token reached through a PKCS#11 module, identified by
 * reader name, applet and slot. Label, versions, serial number, free and total memory and lock
 * states are read from the token-info structure, which is fetched from the module on each access
 * until ReadAppletInfo stores a snapshot. Setting the label and reading slot info or extended
 * reader properties go straight to the module. Members the token cannot answer either return null
 * or throw NotSupportedException. The same object also serves as its own service description.
 */
using System;
using System.Text;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

using log4net;

using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PCSC;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Virtual members let derived services replace any answer, for instance to supply the retry
    /// counters that are null here.
    /// </summary>
    public class JcPkcs11InfoService :
        IAppletInfo3, IAppletServiceDescription
    {
        private readonly string  m_ReaderName;
        private readonly JcAppletEnum m_JcAppletId;
        private readonly log4net.ILog m_Logger;
        /// <summary>
        /// Cached token info; while null, every TokenInfo read queries the module again.
        /// </summary>
        private TokenInfo? _tokenInfo;

        // -------------------------------------------------------------
        protected JcModule Pkcs11Module { get; private set; }

        // -------------------------------------------------------------
        protected uint Slot { get; private set; }

        // -------------------------------------------------------------
        protected TokenInfo TokenInfo {
            get {
                // After ReadAppletInfo the cached snapshot is returned, so later reads show no
                // changes on the token until ReadAppletInfo is called again.
                if (_tokenInfo != null)
                    return _tokenInfo.Value;
                return Pkcs11Module.GetTokenInfo(Slot);
            }
        }

        // -------------------------------------------------------------
        protected string ReaderName {
            get {
                return m_ReaderName;
            }
        }

        // -------------------------------------------------------------
        protected JcAppletEnum JcAppletId {
            get {
                return m_JcAppletId;
            }
        }

        // -------------------------------------------------------------
        protected log4net.ILog Logger {
            get {
                return m_Logger;
            }
        }

        // -------------------------------------------------------------
        public JcPkcs11InfoService()
        {
            // Only the logger and the empty cache are set here; the module, slot, reader name and
            // applet id keep their default values.
            m_Logger    = LogManager.GetLogger("ServicesLogging");
            _tokenInfo  = null;
        }

        // -------------------------------------------------------------
        public JcPkcs11InfoService(string readerName,
                                   JcAppletEnum appletId)
        {
            m_Logger    = LogManager.GetLogger("ServicesLogging");
            _tokenInfo  = null;

            m_ReaderName = readerName;
            m_JcAppletId = appletId;
            Pkcs11Module  = new JcModule();
            // The slot is looked up in the module from the reader name and applet, rather than
            // being passed in by the caller.
            Slot = Pkcs11Module.FindModelSlot(m_ReaderName, m_JcAppletId);
        }

        // -------------------------------------------------------------
        public JcPkcs11InfoService(string readerName,
                                   JcAppletEnum appletId,
                                   uint slot)
        {
            m_Logger    = LogManager.GetLogger("ServicesLogging");
            _tokenInfo  = null;

            m_ReaderName = readerName;
            m_JcAppletId = appletId;
            Pkcs11Module  = new JcModule();
            // The slot is taken as given and not checked against the reader or the applet.
            Slot  = slot;
        }

        // -------------------------------------------------------------
        public virtual void ReadAppletInfo()
        {
            // Clearing the cache first makes the TokenInfo getter query the module; without it the
            // getter would return the old snapshot and nothing would be refreshed.
            _tokenInfo  = null;
            _tokenInfo  = TokenInfo;
        }

        // -------------------------------------------------------------
        #region IAppletInfo implements

        public virtual Boolean IsChallRespInit {
            get {
                throw new NotSupportedException();
            }
        }

        // -------------------------------------------------------------
        public virtual String label()
        {
            // Trailing NUL characters are removed, e.g. "Token\0\0" becomes "Token"; other padding
            // such as spaces is kept.
            return (TokenInfo.Label.TrimEnd('\x0'));
        }


        // -------------------------------------------------------------
        public virtual void label(byte[] label)
        {
            // The raw bytes go to the module unchanged; a snapshot cached earlier still holds the
            // old label until ReadAppletInfo runs again.
            Pkcs11Module.SetLabel(Slot, label);
        }

        // -------------------------------------------------------------
        public virtual Boolean? isEnforcedPinChange()
        {
            // Null here means the setting is unknown, not that it is false.
            return null;
        }

        // -------------------------------------------------------------
        public virtual void enforcePinChange(Boolean enablePinChange)
        {
            throw new NotSupportedException();
        }

        // -------------------------------------------------------------
        public virtual Boolean isFips()
        {
            throw new NotSupportedException();
        }

        // -------------------------------------------------------------
        private String VerToStr(Aladdin.CAPI.PKCS11.Version ver)
        {
            // Builds a dotted string, e.g. major 2, minor 10 gives "2.10".
            return ver.Major.ToString() + "." + ver.Minor.ToString();
        }

        // -------------------------------------------------------------
        public virtual byte[] version(TInfoType type)
        {
            // The result is always two bytes: major version, then minor version.
            byte[] pbVersion = new byte[2];
            Aladdin.CAPI.PKCS11.Version? pVersion = null;

            // Only hardware and software are mapped, so callers must pass one of these; for any
            // other value pVersion stays null and reading .Value throws InvalidOperationException.
            switch(type)
            {
            case TInfoType.hardware:
                pVersion = TokenInfo.HardwareVersion;
                break;

            case TInfoType.software:
                pVersion = TokenInfo.FirmwareVersion;
                break;
            }

            pbVersion[0] = pVersion.Value.Major;
            pbVersion[1] = pVersion.Value.Minor;
            return pbVersion;
        }

        // -------------------------------------------------------------
        public virtual String hardwareVersion()
        {
            return VerToStr(TokenInfo.HardwareVersion);
        }

        // -------------------------------------------------------------
        public virtual String softwareVersion()
        {
            // Read from the slot info, not the token info, whereas version(software) uses the
            // token's firmware version.
            return VerToStr(Pkcs11Module.GetSlotInfo(Slot).FirmwareVersion);
        }

        // -------------------------------------------------------------
        public virtual byte[] id(TInfoType type)
        {
            // The type argument is not used; both kinds of id return the same serial-number bytes.
            return TokenInfo.ID.SerialNumber;
        }

        // -------------------------------------------------------------
        public virtual String hardwareId()
        {
            // The serial-number bytes are decoded as ASCII, and softwareId returns the same
            // string.
            return System.Text.Encoding.ASCII.GetString(TokenInfo.ID.SerialNumber);
        }

        // -------------------------------------------------------------
        public virtual String softwareId()
        {
            return System.Text.Encoding.ASCII.GetString(TokenInfo.ID.SerialNumber);
        }

        // -------------------------------------------------------------
        public virtual uint color()
        {
            throw new NotSupportedException();
        }

        // -------------------------------------------------------------
        public virtual uint memoryFree()
        {
            // Reports public memory only, as given in the token info.
            return TokenInfo.FreePublicMemory;
        }

        // -------------------------------------------------------------
        public virtual uint memoryTotal()
        {
            return TokenInfo.TotalPublicMemory;
        }

        // -------------------------------------------------------------
        public UInt32 memoryTotalEx()
        {
            // The extended reader properties are preferred; a PKCS11Exception or a reported total
            // of zero falls back to the token info's public total, while other exceptions
            // propagate.
            try
            {
                JC_TOKEN_PROPERTIES_EX   tpe;
                tpe = Pkcs11Module.GetReaderPropertiesEx(this.ReaderName);
                if(tpe.TotalMemory > 0)
                    return tpe.TotalMemory;
            }
            catch(PKCS11Exception)
            {
            }
            return TokenInfo.TotalPublicMemory;
        }

        // -------------------------------------------------------------
        public virtual uint? UserPINTrysMax()
        {
            // All retry counters are null in this class, so lock states that depend on them cannot
            // be worked out here.
            return null;
        }

        // -------------------------------------------------------------
        public virtual uint? UserPINTrysCurrent()
        {
            return null;
        }

        // -------------------------------------------------------------
        public virtual uint? UserBioTrysMax()
        {
            return null;
        }

        // -------------------------------------------------------------
        public virtual uint? UserBioTrysCurrent()
        {
            return null;
        }

        // -------------------------------------------------------------
        public virtual uint? AdminPINTrysMax()
        {
            return null;
        }

        // -------------------------------------------------------------
        public virtual uint? AdminPINTrysCurrent()
        {
            return null;
        }

        // -------------------------------------------------------------
        public virtual Boolean? UserIsLocked()
        {
            // Taken straight from the token info's user PIN locked flag, so it is never null.
            return new Boolean?(TokenInfo.UserPinLocked);
        }

        // -------------------------------------------------------------
        public virtual Boolean? UserBioIsLocked()
        {
            // Both counters are null in this class, so null is returned unless a derived class
            // supplies them.
            if (UserBioTrysCurrent() is null || UserBioTrysMax() is null)
                return null;

            // Locked means no tries remain, e.g. max 5 and current 5 gives 0, so true; with
            // current 3 the difference is 2, so false.
            if ((UserBioTrysMax().Value - UserBioTrysCurrent().Value) > 0) return false;
            return true;
        }

        // -------------------------------------------------------------
        public virtual Boolean? AdminIsLocked()
        {
            return new Boolean?(TokenInfo.SoPinLocked);
        }

        // -------------------------------------------------------------
        public virtual IAppletServiceDescription Description
        {
            get {
                // The same instance answers the description members.
                return this;
            }
        }

        // -------------------------------------------------------------
        public virtual void Select()
        {
            // No selection step is needed because every query goes through the PKCS#11 module.
            return;
        }

        // -------------------------------------------------------------
        public virtual Type ServiceType
        {
            get {
                // A fixed type is returned, not GetType(), so derived classes report this base
                // type unless they override it.
                return typeof(JcPkcs11InfoService);
            }
        }

        // -------------------------------------------------------------
        public virtual String DisplayName( System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

}
