using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Threading;

namespace Aladdin.CAPI.SCard.ApduServices
{
    #region "CAppFileInfo"
    /// <summary>
    /// object contains short file informaiton
    /// </summary>
    public class CAppFileInfo : IAppFileInfo
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="fileType">file type</param>
        /// <param name="fileSize">size of file</param>
        /// <param name="readAccess">read access</param>
        /// <param name="writeAccess">write access</param>
        public CAppFileInfo(TFileType fileType, int fileSize, TAuthType readAccess, TAuthType writeAccess)
        {
            // The size is stored as given, with no range check.
            _size = fileSize;
            byte type;
            // Only two codes are ever stored. The default TFileType value becomes 0x02, and every
            // other value becomes 0x01.
            if (fileType != default(TFileType))
            {
                type = 0x01;
            }
            else
            {
                type = 0x02;
            }
            _fileType = type;
            _readAccess = readAccess;
            _writeAccess = writeAccess;
        }

        #region "IAppFileInfo"
        /// <summary>
        /// get type of file
        /// </summary>
        public virtual TFileType GetFileType() { return (_fileType == 0x02) ? TFileType.dir : TFileType.@file; }

        /// <summary>
        /// get size of file
        /// </summary>
        public virtual int GetFileSize() { return _size; }

        /// <summary>
        /// get read access
        /// </summary>
        public virtual TAuthType ReadAccess() { return _readAccess; }

        /// <summary>
        /// get write access
        /// </summary>
        public virtual TAuthType WriteAccess() { return _writeAccess; }
        #endregion //IAppFileInfo

        #region "private fields"
        //size of file
        private int _size;
        //file type
        private byte _fileType;
        //read access
        private TAuthType _readAccess;
        //write access
        private TAuthType _writeAccess;
        #endregion //private fields
    } // class CAppFileInfo 	
    #endregion //CAppFileInfo

    #region "CIdentityFind"
    /// <summary>
    /// class-helper for search internal in identity form
    /// </summary>
    public class CIdentityFind
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="strTag">string for searching</param>
        public CIdentityFind(string strTag)
        {
            // CheckName and CheckValue compare with String.CompareTo, which is culture-sensitive,
            // so a match can vary with the current culture. A null tag matches no non-null name or
            // value. A null item name or value throws NullReferenceException.
            _strTag = strTag;
        }
        //check name item
        [return: MarshalAs(UnmanagedType.U1)] public bool CheckName(INamedData item) { return 0 == item.Name().CompareTo(_strTag); }
        //check value item
        [return: MarshalAs(UnmanagedType.U1)] public bool CheckValue(INamedData item) { return 0 == item.Value().CompareTo(_strTag); }
        //search string
        private string _strTag;
    } // class CIdentityFind
    #endregion //CIdentityFind

    #region "IMplementation object for format"
    /// <summary>
    /// because format functor not support thread format
    /// we need creare class - helper for run as seperate thread
    /// </summary>
    public class FormatFunctor
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="owner">applet</param>
        /// <param name="formatParams">actual format params</param>
        /// <param name="formatStatus">callback invoke for notify user about process</param>
        /// <param name="eventSource">source of event - session</param>
        /// <param name="cultureInfo">localization</param>
        public FormatFunctor(IAppletFormat owner, FormatParams formatParams, ProgressCallback formatStatus, IReaderSession eventSource, CultureInfo cultureInfo)
        {
            m_owner = owner;
            m_formatParams = formatParams;
            m_formatStatus = formatStatus;
            m_eventSource = eventSource;
            m_CultureInfo = cultureInfo;
        }

        //worker
        public void DoFormat()
        {
            // This must run before Execute. A new thread does not take on the caller's UI culture,
            // so without it the localized messages built during formatting would follow the system
            // default.
            Thread.CurrentThread.CurrentUICulture = m_CultureInfo;
            // Execute's exceptions are not caught here. If DoFormat is a thread's entry point, an
            // unhandled one ends the process instead of reaching the code that started it.
            m_owner.Execute(m_formatParams, m_formatStatus);
        }
        //owner
        private IAppletFormat m_owner;
        //formatting params
        private FormatParams m_formatParams;
        //stateus callback
        private ProgressCallback m_formatStatus;
        //source of event
        private IReaderSession m_eventSource;
        //culture info
        private CultureInfo m_CultureInfo;
    } // class FormatFunctor  	
    #endregion //IMplementation object for format

    #region "CardSenderHolder"
    /// <summary>
    /// tmp stub - it's not defined, behaviour - what about return pcsc_sender object for libapdu interface
    /// </summary>
    public partial class CardSenderHolder : IDisposable
    {
        #region "unmanaged"
        /// <summary>
        /// release resources
        /// </summary>
        /// <param name="disposing">true when called from Dispose</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // A false argument releases nothing, so resources are released only on the Dispose()
            // path.
            if (false == disposing)
            {
                return;
            }
            ReleaseResources();
        }
        #endregion //unmanaged

        #region "IDisposable Members"
        /// <summary>
        /// disposable support
        /// </summary>
        public void Dispose()
        {
            // Release first, then suppress finalization, so a finalizer does not repeat the work
            // after an explicit Dispose.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion //IDisposable Members

        #region "pointers"
        /// <summary>
        /// get actual PC/SC reader session
        /// </summary>
        /// <returns>PC/SC reader session</returns>
        public static explicit operator Aladdin.CAPI.SCard.PCSC.ReaderSession(CardSenderHolder holder)
        {
            //return internal session
            return (Aladdin.CAPI.SCard.PCSC.ReaderSession)holder.m_pSCard;
        }
        //workert
        private IReaderSession m_pSCard;
        #endregion //pointers
    } // class CardSenderHolder  	
    #endregion //CardSenderHolder

    #region "CAppletPinInfo"
    /// <summary>
    /// incapsulates information about pin to CAPI.
    /// </summary>
    public class CAppletPinInfo : IAppletPinInfo
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CAppletPinInfo(Nullable<UInt32> trysCurrent, Nullable<UInt32> trysMax, Nullable<Boolean> isLocked)
        {
            m_TrysCurrent = trysCurrent; m_TrysMax = trysMax; m_IsLocked = isLocked;
        }

        #region "IAppletPinInfo Members"
        /// <summary>
        /// Returns the number of tries remining before the PIN is locked starting at this moment.
        /// The return value may be empty if the applet does not provide this information.
        /// </summary>
        /// <returns>null if information unavailable</returns>
        Nullable<uint> IAppletPinInfo.TrysCurrent() { return m_TrysCurrent; }

        /// <summary>
        /// Returns the number of invalid PIN presentations needed to lock the object's PIN.
        /// The return value may be empty if the applet does not provide this information.
        /// </summary>
        /// <returns>null if information unavailable</returns>
        Nullable<uint> IAppletPinInfo.TrysMax() { return m_TrysMax; }

        /// <summary>
        /// Returns a Boolean value indicating if the PIN is locked.
        /// The return value may be empty if the applet does not provide this information.
        /// </summary>
        /// <returns>null if information unavailable</returns>
        Nullable<bool> IAppletPinInfo.IsLocked() { return m_IsLocked; }
        #endregion //IAppletPinInfo Members

        #region "private vars"
        //current try value
        private Nullable<UInt32> m_TrysCurrent;
        //max try value
        private Nullable<UInt32> m_TrysMax;
        //locked status
        private Nullable<Boolean> m_IsLocked;
        #endregion //private vars
    } // class CAppletPinInfo    
    #endregion //CAppletPinInfo

    #region "CAppletInfo"
    /// <summary>
    /// provides methods to obtain metadata of companion applet.
    /// Derived implementations are expected to implement IDisposable
    /// </summary>
    public partial class CAppletInfo : IAppletInfo2, IAppletServiceDescription
    {
        #region "Constructor"
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="scard">smart card api object</param>
        /// <param name="enAppletId">internal applet id</param>
        public CAppletInfo(CardSenderHolder scard, EnumLibApduTAppletId enAppletId)
        {
            //identifier
            m_appletId = (ushort)enAppletId;
            //set functor
            m_SCard = scard;
            //logger
            this.m_Logger = log4net.LogManager.GetLogger("ServicesLogging");
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="scard">smart card api object</param>
        /// <param name="appletId">internal applet id</param>
        public CAppletInfo(CardSenderHolder scard, UInt16 appletId)
        {
            //identifier
            m_appletId = appletId;
            //set functor
            m_SCard = scard;
            //logger
            this.m_Logger = log4net.LogManager.GetLogger("ServicesLogging");
        }
        /// <summary>
        /// constructor
        /// </summary>
        public CAppletInfo()
        {
            //logger
            this.m_Logger = log4net.LogManager.GetLogger("ServicesLogging");
        }
        #endregion //Constructor

        /// <summary>
        /// properties
        /// flag defining that challenge-response mechanism already initualized
        /// </summary>
        public virtual bool IsChallRespInit
        {
            // U1 marshals the bool as one byte for interop callers. This getter always throws, so
            // callers must not read it on this class.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// get displayName for this application
        /// </summary>
        public virtual string DisplayName(CultureInfo culture)
        {
            // The culture is ignored, so every culture gets the same text.
            return "libapdu info";
        }
        /// <summary>
        /// Gets the type of the service implemented by this object.
        /// The service type must support the CAPI IAppletInfo interface
        /// </summary>
        public virtual Type ServiceType
        {
            get
            {
                // Reports IAppletInfo even though the class also implements IAppletInfo2. Callers
                // looking for the service by this type get the base interface.
                return typeof(IAppletInfo);
            }
        }
        
        /// <summary>
        /// Gets an interface that can be used to retrieve metadata about the service.
        /// </summary>
        public virtual IAppletServiceDescription Description
        {
            get
            {
                // The object is its own description because it implements
                // IAppletServiceDescription.
                return this;
            }
        }
        /// <summary>
        /// returns hardware version
        /// </summary>
        /// <returns>hex string</returns>
        public virtual string hardwareVersion()
        {
            m_Logger.Info("HW version");
            // BitConverter.ToString writes uppercase hex pairs joined by hyphens in array order;
            // for example, bytes {0x01, 0x0A} give "01-0A". An empty array gives an empty string,
            // and a null array throws ArgumentNullException.
            return BitConverter.ToString(version(TInfoType.hardware));
        }
        /// <summary>
        /// returns software version
        /// </summary>
        /// <returns>hex string</returns>
        public virtual string softwareVersion()
        {
            m_Logger.Info("FW version");
            // Uses the same formatting as the hardware version, so the two strings can be compared
            // directly.
            return BitConverter.ToString(version(TInfoType.software));
        }
        /// <summary>
        /// stub
        /// </summary>
        /// <returns>return null indicated</returns>
        public virtual Nullable<bool> isEnforcedPinChange()
        {
            // A Nullable<bool> with no value reaches callers as null, which means the setting is
            // unknown.
            Nullable<bool> result;
            result = new Nullable<bool>();
            return result;
        }
        /// <summary>
        /// throws CAPI exception, because it's not supported
        /// </summary>
        /// <param name="enablePinChange">pin change value</param>
        public virtual void enforcePinChange([MarshalAs(UnmanagedType.U1)] bool enablePinChange)
        {
            // Always throws, whatever the argument, and the inner exception is null.
            throw new EnforcePinChangeUnsupportedException(null);
        }
        /// <summary>
        /// returns hardware id - .NET do this in little endian
        /// return bytes array
        /// </summary>
        /// <returns>hex array string</returns>
        public virtual string hardwareId()
        {
            m_Logger.Info("hardwareId");
            // ToString keeps the byte order returned by id. It does not swap bytes for endianness,
            // so the text matches the array's order.
            return BitConverter.ToString(id(TInfoType.hardware));
        }
        /// <summary>
        /// returns software id - .NET do this in little endian
        /// return bytes array
        /// </summary>
        /// <returns>hex array string</returns>
        public virtual string softwareId()
        {
            m_Logger.Info("softwareId");
            return BitConverter.ToString(id(TInfoType.software));
        }
        /// <summary>
        /// Returns the number of invalid PIN presentations needed to lock the object's PIN.
        /// </summary>
        /// <exception cref="NotSupportedException">always</exception>
        public virtual Nullable<uint> UserBioTrysMax()
        {
            // All three biometric counters always throw NotSupportedException, while UserBioInfo
            // returns null.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Returns the number of tries remining before the PIN is locked starting at this moment.
        /// </summary>
        /// <exception cref="NotSupportedException">always</exception>
        public virtual Nullable<uint> UserBioTrysCurrent()
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Returns a Boolean value indicating if the PIN is locked.
        /// </summary>
        /// <exception cref="NotSupportedException">always</exception>
        public virtual Nullable<bool> UserBioIsLocked()
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Returns an IAppletPinInfo object containing PIN information.        
        /// </summary>
        /// <returns>null</returns>
        public virtual IAppletPinInfo UserBioInfo() { return null; }

        #region "protected fields"
        //log4net object level from log4net.config
        protected log4net.ILog m_Logger;
        //applet identifier
        protected UInt16 m_appletId;
        //SCARD object
        protected CardSenderHolder m_SCard;
        #endregion //protected fields
    } // class CAppletInfo        
    #endregion //CAppletInfo

    #region "CFileSystem"
    /// <summary>
    /// provides file system services.
    /// If Applet not contains file system it peoples is not responasible to create this class
    /// Derived implementations are expected to implement IDisposable
    /// </summary>
    public partial class CFileSystem : IAppletFS, IAppletServiceDescription
    {
        #region "Constructor"
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="relatedApplet">applet - owner</param>
        /// <param name="scard">smart card api object</param>
        /// <param name="appletId">internal applet id</param>        
        public CFileSystem(IApplet relatedApplet, CardSenderHolder scard, UInt16 appletId)
        {
            //identifier
            m_appletId = appletId;
            //holder
            m_SCard = scard;
            //applet
            m_relatedApplet = relatedApplet;
            //logger
            this._log = log4net.LogManager.GetLogger("ServicesLogging");
        }
        /// <summary>
        /// default constructor
        /// </summary>
        public CFileSystem()
        {
            //logger
            this._log = log4net.LogManager.GetLogger("ServicesLogging");
        }
        #endregion //Constructor

        #region "IAppletServiceDescription"
        /// <summary>
        /// Gets the type of the service implemented by this object.
        /// The service type must support the CAPI IAppletFS interface
        /// </summary>
        /// <returns>IAppletFS type</returns>
        public virtual Type ServiceType
        {
            get
            {
                // Lookup of this service by type relies on this value.
                return typeof(IAppletFS);
            }
        }
        /// <summary>
        /// Gets an interface that can be used to retrieve metadata about the service.
        /// </summary>
        public virtual IAppletServiceDescription Description
        {
            get
            {
                // The object is its own description because it implements
                // IAppletServiceDescription.
                return this;
            }
        }
        /// <summary>
        /// get displayName for this application
        /// </summary>
        public virtual string DisplayName(CultureInfo culture)
        {
            // The culture is ignored, so every culture gets the same text.
            return "libapdu filesystem";
        }
        #endregion //IAppletServiceDescription

        #region "private fields"
        //log4net object level from log4net.config
        private log4net.ILog _log;
        //applet identifier
        private UInt16 m_appletId;
        //SCARD object
        private CardSenderHolder m_SCard;
        //current applet - owner for file system
        private IApplet m_relatedApplet;
        //selected file after active
        private UInt16[] m_lastSelectedPath;
        #endregion //private fields

    } // class CFileSystem        
    #endregion //CFileSystem
}//namespace Aladdin.CAPI.SCard.ApduServices
