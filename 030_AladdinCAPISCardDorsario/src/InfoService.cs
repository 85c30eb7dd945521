/*
 * Reports read-only facts about a smart-card token by querying a PKCS#11 module for the reader and
 * slot given at construction: its label, hardware and firmware versions, serial number, free
 * memory, PIN retry counts and lock states. Most queries call GetTokenInfo afresh, so each answer
 * reflects the token at the moment of the call, not a cached snapshot. Maximum retry counts come
 * from the module's profile data for the slot. Current retry counts are inferred from PKCS#11
 * token flags. The same object also acts as its own service description.
 */
using System;
using System.Text;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.PKCS11.DORSARIO;
using System.Globalization;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.Logging;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI.SCard.Dorsario
{
    internal class InfoService :
        IAppletInfo,
        IAppletService,
        IAppletServiceDescription
    {        
        #region Fields
        /// <summary>
        /// Reader name passed with the slot on every token-info query; only the three-argument
        /// constructor sets it.
        /// </summary>
        private readonly string m_ReaderName;
        /// <summary>
        /// Module through which every token-info and profile-data query goes; only the
        /// three-argument constructor creates it.
        /// </summary>
        private readonly Aladdin.CAPI.SCard.PKCS11.DORSARIO.DorsarioModule m_Pkcs11Module;

        /// <summary>
        /// Проперти, генерируемые автоматически через макросы то PostSharp
        /// </summary>
        uint Slot { get; set; }

        #endregion

        #region Construnctors
        /// <summary>
        /// Конструктор
        /// </summary>
        public InfoService()
        {           
        }

        /// <summary>
        /// Дополнительный конструктор для ЕТ.Аутентификации
        /// </summary>
        /// <param name="readerName">Имя считывателя</param>
        /// <param name="authService">интерфейс авторизации)</param>
        /// <param name="slot">СлотID</param>
        public InfoService(string readerName, IAppletAuth authService, uint slot)
        {            
            m_ReaderName = readerName;
            // Each instance builds its own module object from the named library rather than
            // sharing one.
            m_Pkcs11Module = new Aladdin.CAPI.SCard.PKCS11.DORSARIO.DorsarioModule("isbc_pkcs11_main.dll");

            Slot = slot;            

        }
        #endregion

        #region IAppletInfo members
        [DebugAspect]
        public bool IsChallRespInit
        {
            // Challenge-response is always reported as not initialized for this token.
            get { return false; }
        }
        #endregion

        public string label()
        {            
            TokenInfo info = m_Pkcs11Module.GetTokenInfo(m_ReaderName, Slot);

            string llabel = info.Label;

            // Trailing NUL characters are stripped from the fixed-width label, so "Token\0\0"
            // becomes "Token"; trailing spaces are kept.
            return llabel.TrimEnd(new char[]{(char)0});            
        }

        public void label(byte[] label)
        {            
        }

        public bool? isEnforcedPinChange()
        {            
            TokenInfo info = m_Pkcs11Module.GetTokenInfo(
                m_ReaderName, Slot);
                     
            return info.UserPinToBeChange;
        }

        public void enforcePinChange(bool enablePinChange)
        {            
            throw new System.NotSupportedException();
        }

        public bool isFips()
        {            
            return false;
        }

        public byte[] version (TInfoType type)
        {            
            TokenInfo info = m_Pkcs11Module.GetTokenInfo(
                m_ReaderName, Slot);

            // Holds major then minor; a type other than hardware or software matches no case and
            // leaves both bytes zero.
            byte[] ret = new byte[2];

            switch (type)
            {
                case TInfoType.hardware: //hardware version
                    ret[0] = info.HardwareVersion.Major;
                    ret[1] = info.HardwareVersion.Minor;
                    break;

                case TInfoType.software: //firmware
                    ret[0] = info.FirmwareVersion.Major;
                    ret[1] = info.FirmwareVersion.Minor;
                    break;  
            }

            return ret;
        }

        public string hardwareVersion()
        {            
            byte[] ver = version(TInfoType.hardware);

            // Formats the two bytes as decimal numbers, e.g. major 2 and minor 10 give "2.10".
            return string.Format("{0}.{1}", ver[0], ver[1]);
        }

        public string softwareVersion()
        {            
            byte[] ver = version(TInfoType.software);

            return string.Format("{0}.{1}", ver[0], ver[1]);
        }

        public byte[] id (TInfoType type)
        {            
            TokenInfo info = m_Pkcs11Module.GetTokenInfo(
                m_ReaderName, Slot);

            TokenID tokenId = info.ID;            

            // The serial number is returned whatever the requested type.
            return tokenId.SerialNumber;
        }

        public string hardwareId()
        {            
             // Serial bytes are decoded as ASCII, so any byte above 127 comes out as '?'.
             return System.Text.Encoding.ASCII.GetString(id(TInfoType.hardware));
        }

        public string softwareId()
        {            
            return System.Text.Encoding.ASCII.GetString(id(TInfoType.software));
        }

        public uint color()
        {            
            return 0;
        }

        public uint memoryFree()
        {            
            // The reported free memory is the token's FreePublicMemory field as returned by the
            // module.
            return m_Pkcs11Module.GetTokenInfo(m_ReaderName, Slot).FreePublicMemory;
        }

        public uint memoryTotal()
        {            
            // A fixed figure, not read from the token: 20 * 1024 * 4 = 81920 bytes, which is the
            // 80 KB of the two EEPROM areas in the trailing comment.
            return 20 * 1024 * 4; //20 КБайт EEPROM (1) + 60 КБайт EEPROM (2)
        }
        
        public uint? UserPINTrysMax()
        {
            // The user PIN retry limit comes from the slot's profile data; the result is always
            // wrapped, so it is never null.
            uint? retVal = new uint?(m_Pkcs11Module.GetProfileData(Slot).userPinRc);

            return retVal;
        }

        public uint? UserPINTrysCurrent()
        {            
            TokenInfo info = m_Pkcs11Module.GetTokenInfo(
                m_ReaderName, Slot);

            uint maxRc = m_Pkcs11Module.GetProfileData(Slot).userPinRc;

            uint remRc = 0;
            
            // The flags are tested in order and the first match wins. With the initialized flag
            // set the full maximum is returned. Otherwise count-low gives one less, e.g. a maximum
            // of 10 gives 9. Final-try gives 1, and no matching flag leaves 0.
            if (((Pkcs11FlagsEnum)info.Flags).HasFlag(Pkcs11FlagsEnum.CKF_USER_PIN_INITIALIZED))
            {
                remRc = maxRc;
            }
            else if (((Pkcs11FlagsEnum)info.Flags).HasFlag(Pkcs11FlagsEnum.CKF_USER_PIN_COUNT_LOW))
            {
                remRc = maxRc - 1;
            }
            else if (((Pkcs11FlagsEnum)info.Flags).HasFlag(Pkcs11FlagsEnum.CKF_USER_PIN_FINAL_TRY))
            {
                remRc = 1;
            }

            return new uint?(remRc);
        }

        public uint? UserBioTrysMax()
        {            
            return null;
        }

        public uint? UserBioTrysCurrent()
        {            
            return null;
        }

        public uint? AdminPINTrysMax()
        {
            // The administrator (SO) PIN retry limit comes from the same profile data, from its
            // soPinRc field.
            uint? retVal = new uint?(m_Pkcs11Module.GetProfileData(Slot).soPinRc);

            return retVal;
        }

        public uint? AdminPINTrysCurrent()
        {            
            TokenInfo info = m_Pkcs11Module.GetTokenInfo(
                m_ReaderName, Slot);

            uint maxRc = m_Pkcs11Module.GetProfileData(Slot).soPinRc;

            uint remRc = 0;

            // Same ladder as for the user PIN, but the top rung is the token-initialized flag. The
            // lower rungs use the SO count-low and final-try flags.
            if (((Pkcs11FlagsEnum)info.Flags).HasFlag(Pkcs11FlagsEnum.CKF_TOKEN_INITIALIZED))
            {
                remRc = maxRc;
            }
            else if (((Pkcs11FlagsEnum)info.Flags).HasFlag(Pkcs11FlagsEnum.CKF_SO_PIN_COUNT_LOW))
            {
                remRc = maxRc - 1;
            }
            else if (((Pkcs11FlagsEnum)info.Flags).HasFlag(Pkcs11FlagsEnum.CKF_SO_PIN_FINAL_TRY))
            {
                remRc = 1;
            }

            return new uint?(remRc);
        }

        public bool? UserIsLocked()
        {
            TokenInfo info = m_Pkcs11Module.GetTokenInfo(
                m_ReaderName, Slot);

            // The lock state is passed straight through from token info, so it can be null if that
            // field is null.
            return info.UserPinLocked;
        }

        public bool? UserBioIsLocked()
        {            
            return null;
        }

        public bool? AdminIsLocked()
        {            
            TokenInfo info = m_Pkcs11Module.GetTokenInfo(
                m_ReaderName, Slot);

            return info.SoPinLocked;
        }

        /// <summary>
        /// Описывает службу
        /// </summary>
        public IAppletServiceDescription Description
        {
            get
            {
                // The class itself implements the description interface, so it returns itself.
                return this;
            }
        }

        /// <summary>
        /// Выбирает службу
        /// </summary>
        public void Select()
        {
        }

        /// <summary>
        /// Тип службы
        /// </summary>
        public Type ServiceType
        {
            // Uses the runtime type, so an instance of a derived class reports that class.
            get { return GetType(); }
        }

        public string DisplayName(CultureInfo culture)
        {            
            // A fixed display name, returned the same for every culture.
            return "DORSARIO info service";
        }
    }
}
