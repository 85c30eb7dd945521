/*
 * Exposes card applet information as a service. Each query that reads card data first selects the
 * wrapped applet, then asks its info application for FIPS status, versions, IDs, color or memory
 * sizes. Byte-array versions and IDs are also offered as hex strings. Label, PIN-change,
 * try-counter and lock members return fixed values without touching the card. The object serves as
 * its own service description.
 */
using System;

using System.Globalization;

namespace Aladdin.CAPI.SCard.Apdu
{ 
    public class CApduAppletInfo : IAppletInfo, IAppletService, IAppletServiceDescription
    {
        /// <summary>
        /// Logger named "ServicesLogging", shared with subclasses through protected access.
        /// </summary>
        protected log4net.ILog m_log = log4net.LogManager.GetLogger("ServicesLogging");
        /// <summary>
        /// Applet that every card-reading member goes through; it is set only by the constructor.
        /// </summary>
        protected IApduApplet m_applet;

        //----------------------------------------------------------------------------
        //ctor
        public CApduAppletInfo(IApduApplet applet)
        {
            m_applet = applet;
        }

        /// <summary>
        /// Reading this property throws NotSupportedException unless a subclass overrides it.
        /// </summary>
        public virtual bool IsChallRespInit
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        #region IApuppService Members

        /// <summary>
        /// Reports CApduAppletInfo even for subclass instances unless they override this.
        /// </summary>
        public virtual Type ServiceType
        {
            get { return typeof(CApduAppletInfo); }
        }

        public virtual string DisplayName(CultureInfo culture)
        {
            return "APDU applet info service";
        }

        #endregion

        #region IAppletInfo Members

        /// <summary>
        /// Returns null, and the matching setter below discards the bytes it is given.
        /// </summary>
        public virtual string label()
        {
            return null;
        }

        public virtual void label(byte[] label)
        {
        }

        /// <summary>
        /// Returns null rather than true or false; the enforcePinChange setter below does nothing.
        /// </summary>
        public virtual Nullable<bool> isEnforcedPinChange()
        {
            return null;
        }

        public virtual void enforcePinChange(bool enablePinChange)
        {
        }

        /// <summary>
        /// The applet is selected first so the info query goes to this applet and not to whichever
        /// one was selected last.
        /// </summary>
        public virtual bool isFips()
        {
            m_applet.SelectApplet();
            return m_applet.InfoApp.IsFips();
        }

        public virtual byte[] version(TInfoType type)
        {
            m_applet.SelectApplet();

            return m_applet.InfoApp.Version(type);
        
        }

        public virtual string hardwareVersion()
        {
            m_applet.SelectApplet();
            byte[] arrVersion = m_applet.InfoApp.Version(TInfoType.hardware);
            // BitConverter.ToString gives uppercase hex pairs joined by hyphens; for example,
            // bytes {0x01, 0x0A} become "01-0A".
            return BitConverter.ToString(arrVersion);
        }

        public virtual string softwareVersion()
        {
            m_applet.SelectApplet();
            byte[] arrVersion = m_applet.InfoApp.Version(TInfoType.software);
            return BitConverter.ToString(arrVersion);
        }

        public virtual byte[] id(TInfoType type)
        {
            m_applet.SelectApplet();
            return m_applet.InfoApp.Id(type);
        }

        public virtual string hardwareId()
        {
            m_applet.SelectApplet();
            byte[] arrVersion = m_applet.InfoApp.Id(TInfoType.hardware);
            // Same formatting as hardwareVersion, but applied to the hardware ID bytes.
            return BitConverter.ToString(arrVersion);
        }

        public virtual string softwareId()
        {
            m_applet.SelectApplet();
            byte[] arrVersion = m_applet.InfoApp.Id(TInfoType.software);
            return BitConverter.ToString(arrVersion);
        }

        public virtual uint color()
        {
            m_applet.SelectApplet();
            // The info application's color value is cast to uint to match the interface.
            return (uint)m_applet.InfoApp.Color();
        }

        public virtual uint memoryFree()
        {
            m_applet.SelectApplet();
            // Free and total memory are both read as reported by the info application and then
            // cast to uint.
            return (uint)m_applet.InfoApp.FreeMemory();
        }

        public virtual uint memoryTotal()
        {
            m_applet.SelectApplet();
            return (uint)m_applet.InfoApp.TotalMemory();
        }

        public virtual Nullable<uint> UserPINTrysMax()
        {
            // Each try counter returns a Nullable that holds 0, not null, so callers see a value
            // of zero rather than "unknown".
            return new Nullable<uint>(0);
        }

        public virtual Nullable<uint> UserPINTrysCurrent()
        {
            return new Nullable<uint>(0);
        }

        public virtual Nullable<uint> UserBioTrysMax()
        {
            return new Nullable<uint>(0);
        }

        public virtual Nullable<uint> UserBioTrysCurrent()
        {
            return new Nullable<uint>(0);
        }


        public virtual Nullable<uint> AdminPINTrysMax()
        {
            return new Nullable<uint>(0);
        }

        public virtual Nullable<uint> AdminPINTrysCurrent()
        {
            return new Nullable<uint>(0);
        }

        public virtual Nullable<bool> UserIsLocked()
        {
            // Each lock flag returns a Nullable that holds false, not null.
            return new Nullable<bool>(false);
        }

        public virtual Nullable<bool> UserBioIsLocked()
        {
            return new Nullable<bool>(false);
        }


        public virtual Nullable<bool> AdminIsLocked()
        {
            return new Nullable<bool>(false);
        }

        public virtual IAppletServiceDescription Description
        {
            get
            {
                // The object returns itself, because it also implements IAppletServiceDescription,
                // which supplies DisplayName.
                return this;
            }
        }

        public virtual void Select()
        {
            // Selects the applet and queries nothing.
            m_applet.SelectApplet();
        }


        #endregion
    }
}
