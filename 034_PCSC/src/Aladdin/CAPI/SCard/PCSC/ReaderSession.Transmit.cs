/*
 * Exchanges data with the card over the session's PC/SC handle: APDUs, reader control codes,
 * reconnection and ATR queries. SendCommand and SendControl share one pattern. A reply buffer of
 * the caller's maximum size is pinned, the native call reports how many bytes it wrote, and the
 * buffer is shrunk to that count. Every failing call except Reconnect throws its own exception
 * carrying the PC/SC code.
 */
namespace Aladdin.CAPI.SCard.PCSC
{
    using System;

    public partial class ReaderSession
    {
        // режим доступа, с которым открыт сеанс (для переподключения)
        internal ReaderMode m_mode = ReaderMode.Shared;

        // Исполнение APDU-команды: max - наибольший размер ответа
        public virtual unsafe byte[] SendCommand(byte[] data, int max)
        {
            PcscNative.TraceApdu(this.m_system, "Send", data);

            // length goes in as the buffer capacity and comes back as the size of the reply.
            byte[] reply = new byte[max]; UIntPtr length = (UIntPtr)(uint)max; int ret;

            fixed (byte* pData = data) fixed (byte* pReply = reply)
            {
                // заголовок протокола в раскладке платформы
                if (CardSystem.PcscLite)
                {
                    // The send header carries the active protocol and its own size; pcsc-lite and
                    // Windows declare its fields with different widths, hence the two structures.
                    SCARD_IO_REQUEST pci; pci.dwProtocol = (UIntPtr)(uint)this.m_protocol;
                    pci.cbPciLength = (UIntPtr)(uint)sizeof(SCARD_IO_REQUEST);

                    // No receive header is requested.
                    ret = PcscNative.SCardTransmit((UIntPtr)this.m_hSession, &pci, pData, (UIntPtr)(uint)data.Length, null, pReply, &length);
                }
                else
                {
                    _SCARD_IO_REQUEST pci; pci.dwProtocol = (uint)this.m_protocol;
                    pci.cbPciLength = (uint)sizeof(_SCARD_IO_REQUEST);

                    ret = PcscNative.SCardTransmit((UIntPtr)this.m_hSession, &pci, pData, (UIntPtr)(uint)data.Length, null, pReply, &length);
                }
            }
            if (ret != 0) throw new SCardTransmitException(ret);

            // For example, max 258 with a 2-byte status reply leaves a 2-byte array.
            Array.Resize(ref reply, (int)(uint)length);

            PcscNative.TraceApdu(this.m_system, "Receive", reply); return reply;
        }

        // Управляющая команда считывателю
        public virtual unsafe byte[] SendControl(int code, byte[] data, int max)
        {
            // Here length is output only, and the capacity is passed separately as max.
            byte[] reply = new byte[max]; UIntPtr length = UIntPtr.Zero; int ret;

            fixed (byte* pData = data) fixed (byte* pReply = reply)
            {
                // A null data array is sent as a null pointer with length 0.
                ret = PcscNative.SCardControl((UIntPtr)this.m_hSession, (UIntPtr)(uint)code, pData,
                    (UIntPtr)(uint)(data == null ? 0 : data.Length), pReply, (UIntPtr)(uint)max, &length);
            }
            if (ret != 0) throw new SCardControlException(ret);

            Array.Resize(ref reply, (int)(uint)length); return reply;
        }

        // Переподключение к карте (после ее сброса) без сброса: возвращает код PC/SC
        public virtual unsafe int Reconnect()
        {
            this.m_system.WriteLog("ServicesLogging", LogLevel.Debug, "Reconnect");

            UIntPtr active = UIntPtr.Zero;

            // The zero initialization is SCARD_LEAVE_CARD, and the mode and protocol are the ones
            // the session already uses.
            int ret = PcscNative.SCardReconnect((UIntPtr)this.m_hSession,
                (UIntPtr)(uint)this.m_mode, (UIntPtr)(uint)this.m_protocol, UIntPtr.Zero, &active);

            // The protocol is updated only on success, and the code is returned in every case so
            // that the caller decides how to react.
            if (ret == 0) this.m_protocol = (CardProtocol)(uint)active; return ret;
        }

        // ATR карты (SCardStatus)
        public virtual unsafe byte[] ATR
        {
            get
            {
                // 36 bytes is the capacity; atrLength comes back as the actual ATR size, and the
                // array is cut to it.
                byte[] atr = new byte[36]; UIntPtr atrLength = (UIntPtr)36u;
                UIntPtr nameLength = UIntPtr.Zero; UIntPtr state = UIntPtr.Zero; UIntPtr protocol = UIntPtr.Zero; int ret;

                // The reader name is not requested, so only its length is reported.
                fixed (byte* ptr = atr) ret = PcscNative.SCardStatus((UIntPtr)this.m_hSession,
                    null, &nameLength, &state, &protocol, ptr, &atrLength);

                if (ret != 0) throw new SCardStatusException(ret);

                Array.Resize(ref atr, (int)(uint)atrLength); return atr;
            }
        }
    }
}
