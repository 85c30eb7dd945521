/*
 * Opens PC/SC contexts for one reader name, either to read the reader's state or to connect to its
 * card. GetCard keeps the context only for the status query and releases it in finally before
 * checking the result. CreateSession instead hands a successful context over to the session. The
 * reader state structure has different layouts under pcsc-lite and on Windows, so each branch
 * fills its own structure from the same encoded name.
 */
using System;

namespace Aladdin.CAPI.SCard.PCSC
{
    ///<summary>
    /// Считыватель PC/SC
    ///</summary>
    public class Reader : IReader
    {
        // SCARD_STATE_PRESENT
        private const uint StatePresent = 0x20;

        private CardSystem m_system;
        private Scope      m_scope;
        private string     m_name;

        internal Reader(CardSystem system, Scope scope, string name)
        {
            this.m_system = system; this.m_scope = scope; this.m_name = name;
        }

        public string Name { get { return m_name; } }

        // карта, вставленная в считыватель (null, если ее нет)
        public unsafe ICard GetCard()
        {
            // The name is NUL-terminated in the system's name encoding and pinned while the native
            // call reads it.
            CardContext context = new CardContext(); byte[] name = CardSystem.EncodeName(m_name);
            uint state; byte[] atr; int ret;

            // установить контекст
            PcscNative.InitializeContext(&context, m_scope);
            try
            {
                UIntPtr hContext = (UIntPtr)PcscNative.GetHandle(&context);

                // получить текущее состояние считывателя без ожидания
                fixed (byte* ptr = name)
                {
                    if (CardSystem.PcscLite)
                    {
                        SCARD_READERSTATE rs = new SCARD_READERSTATE(); rs.szReader = (IntPtr)ptr;
                        // A zero timeout with a zeroed current state makes the call return the
                        // present state at once instead of waiting for a change.
                        ret = PcscNative.SCardGetStatusChange(hContext, UIntPtr.Zero, &rs, (UIntPtr)1u);
                        // At most 33 ATR bytes are copied from this layout.
                        state = (uint)rs.dwEventState; atr = new byte[System.Math.Min((int)(uint)rs.cbAtr, 33)];
                        for (int i = 0; i < atr.Length; i++) atr[i] = rs.rgbAtr[i];
                    }
                    else
                    {
                        SCARD_READERSTATEW rs = new SCARD_READERSTATEW(); rs.szReader = (IntPtr)ptr;
                        ret = PcscNative.SCardGetStatusChange(hContext, UIntPtr.Zero, &rs, (UIntPtr)1u);
                        // At most 36 ATR bytes are copied from this layout.
                        state = rs.dwEventState; atr = new byte[System.Math.Min((int)rs.cbAtr, 36)];
                        for (int i = 0; i < atr.Length; i++) atr[i] = rs.rgbAtr[i];
                    }
                }
            }
            finally { PcscNative.ReleaseContext(&context); }

            // The error is thrown only after the context has been released; a reader without a
            // card gives null rather than an exception.
            if (ret != 0) throw new SCardGetStatusChangeException(ret);

            // проверить наличие карты
            return ((state & StatePresent) == 0) ? null : new Card(this, atr);
        }

        // открыть сеанс с картой
        public unsafe ReaderSession CreateSession(ReaderMode mode, CardProtocol protocol)
        {
            CardContext context = new CardContext(); byte[] name = CardSystem.EncodeName(m_name);
            UIntPtr hSession = UIntPtr.Zero; UIntPtr active = UIntPtr.Zero; int ret;

            // установить контекст
            PcscNative.InitializeContext(&context, m_scope);

            // подключиться к карте
            fixed (byte* ptr = name) ret = PcscNative.SCardConnect((UIntPtr)PcscNative.GetHandle(&context),
                ptr, (UIntPtr)(uint)mode, (UIntPtr)(uint)protocol, &hSession, &active);

            // On failure the context is released here; on success it is not, because the session
            // owns it from then on.
            if (ret != 0) { PcscNative.ReleaseContext(&context); throw new SCardConnectException(ret); }

            // сеанс владеет контекстом и описателем карты; отключение оставляет карту (SCARD_LEAVE_CARD)
            ReaderSession session = new ReaderSession(m_system, this,
                PcscNative.DetachContext(&context), (ulong)hSession, (CardProtocol)(uint)active, 0u);

            // The mode is kept for Reconnect, which requests the same sharing mode.
            session.m_mode = mode; return session;
        }
    }
}
