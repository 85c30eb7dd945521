using System;
using Aladdin.CAPI.SCard.Apdu;

namespace Aladdin.CAPI.SCard.ApduServices
{
    // Reads of the info service. Versions, ids and free memory come from the issuer security
    // domain (GlobalPlatform CPLC and card resources), PIN counters from ISO 7816-4 VERIFY
    // without data. Label, colour, FIPS mode and total memory were read by the native libapdu
    // with commands that are not in the sources: they throw NotSupportedException.
    public partial class CAppletInfo
    {
        // GET DATA of the extended card resources (free memory under tag 82)
        internal static readonly byte[] GetCardResources = { 0x80, 0xCA, 0xFF, 0x21, 0x00 };

        /// <summary>
        /// The applet was selected by the provider that found it on the card; the table of
        /// internal applet ids to AIDs was in the native libapdu and is not in the sources.
        /// </summary>
        public virtual void Select()
        {
            m_Logger.Info("Select");
        }

        public virtual string label() { throw new NotSupportedException(); }

        public virtual void label(byte[] label) { throw new NotSupportedException(); }

        public virtual bool isFips() { throw new NotSupportedException(); }

        public virtual uint color() { throw new NotSupportedException(); }

        public virtual uint memoryTotal() { throw new NotSupportedException(); }

        // JaCarta-3: total memory by the platform's own query (in the native libapdu)
        public virtual uint memoryTotal_JC3() { throw new NotSupportedException(); }

        /// <summary>
        /// hardware: IC type (CPLC bytes 2-3); software: OS release level (bytes 8-9)
        /// </summary>
        public virtual byte[] version(TInfoType type)
        {
            return Cplc((type == TInfoType.hardware) ? 2 : 8, 2);
        }

        /// <summary>
        /// hardware: IC serial number (CPLC bytes 12-15); software: OS identifier (bytes 4-5)
        /// </summary>
        public virtual byte[] id(TInfoType type)
        {
            return (type == TInfoType.hardware) ? Cplc(12, 4) : Cplc(4, 2);
        }

        /// <summary>
        /// free non-volatile memory: tag 82 inside tag FF21 of the answer
        /// </summary>
        public virtual uint memoryFree()
        {
            m_Logger.Info("memoryFree");
            try
            {
                m_SCard.Transmit(eTokenISDReadHelper.SelectIsd);
                byte[] data = m_SCard.Transmit(GetCardResources);
                if (data.Length < 3 || data[0] != 0xFF || data[1] != 0x21)
                    throw new TagNotFoundException(null);
                for (int i = 3; i + 1 < data.Length; i += 2 + data[i + 1])
                {
                    if (data[i] != 0x82) continue;
                    uint free = 0;
                    for (int j = 0; j < data[i + 1]; j++) free = (free << 8) | data[i + 2 + j];
                    return free;
                }
                throw new TagNotFoundException(null);
            }
            catch (Exception e) { throw new ReadInfoException(e); }
        }

        public virtual Nullable<uint> UserPINTrysMax() { return null; }

        public virtual Nullable<uint> AdminPINTrysMax() { return null; }

        public virtual Nullable<uint> UserPINTrysCurrent() { return PinState(TAuthType.User).TrysCurrent(); }

        public virtual Nullable<uint> AdminPINTrysCurrent() { return PinState(TAuthType.Admin).TrysCurrent(); }

        public virtual Nullable<bool> UserIsLocked() { return PinState(TAuthType.User).IsLocked(); }

        public virtual Nullable<bool> AdminIsLocked() { return PinState(TAuthType.Admin).IsLocked(); }

        public virtual IAppletPinInfo UserPinInfo() { return PinState(TAuthType.User); }

        public virtual IAppletPinInfo AdminPinInfo() { return PinState(TAuthType.Admin); }

        /// <summary>
        /// VERIFY without data: 63 Cx gives x tries left, 69 83 a blocked PIN, 90 00 a PIN already
        /// verified (tries unknown); the maximum is not told by the card
        /// </summary>
        private IAppletPinInfo PinState(TAuthType authType)
        {
            m_Logger.Info("PIN state");
            ushort sw = m_SCard.StatusOf(m_SCard.SendCommand(CTokenPinAuth.PinCommand(0x20, 0x00, authType, null)));
            if ((sw & 0xFFF0) == 0x63C0)
                return new CAppletPinInfo((uint)(sw & 0x0F), null, (sw & 0x0F) == 0);
            if (sw == 0x6983)
                return new CAppletPinInfo(0, null, true);
            if (sw == 0x9000)
                return new CAppletPinInfo(null, null, false);
            throw new ReadInfoException(new CApduException(CApduConstants.TApduErrorCodes.UNKNOWN, sw.ToString("X4")));
        }

        // bytes of the CPLC data of the card
        private byte[] Cplc(int offset, int count)
        {
            try
            {
                byte[] cplc = eTokenISDReadHelper.ReadCplc(m_SCard);
                byte[] result = new byte[count];
                Array.Copy(cplc, offset, result, 0, count);
                return result;
            }
            catch (Exception e) { throw new ReadInfoException(e); }
        }
    }
}
