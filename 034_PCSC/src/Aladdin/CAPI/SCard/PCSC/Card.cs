/*
 * Holds the ATR read from a reader and resolves the card's type name on demand. Type opens its own
 * PC/SC context on every call and releases it in finally, so nothing is held between calls.
 */
using System;

namespace Aladdin.CAPI.SCard.PCSC
{
    ///<summary>
    /// Смарт-карта в считывателе PC/SC
    ///</summary>
    public class Card : ICard
    {
        private Reader m_reader;
        private byte[] m_atr;

        internal Card(Reader reader, byte[] atr)
        {
            this.m_reader = reader; this.m_atr = atr;
        }

        public IReader Reader { get { return m_reader; } }

        // тип карты по ATR из базы смарт-карт (в pcsc-lite базы нет)
        public unsafe ICardType Type
        {
            get
            {
                CardContext context = new CardContext(); UIntPtr length = UIntPtr.Zero;

                PcscNative.InitializeContext(&context, Scope.Any);
                try
                {
                    UIntPtr hContext = (UIntPtr)PcscNative.GetHandle(&context); int ret;

                    fixed (byte* atr = m_atr)
                    {
                        // The first call has no output buffer and only reports the size in bytes
                        // of the name list. A missing SCardListCards entry point is turned into
                        // NotSupportedException.
                        try { ret = PcscNative.SCardListCards(hContext, atr, null, UIntPtr.Zero, null, &length); }

                        // функции нет (pcsc-lite)
                        catch (EntryPointNotFoundException e) { throw new NotSupportedException(e.Message, e); }

                        if (ret != 0) throw new SCardListCardsException(ret);

                        byte[] buffer = new byte[(int)(uint)length];

                        // The second call fills the buffer, and length is updated to the number of
                        // bytes actually written.
                        fixed (byte* ptr = buffer) ret = PcscNative.SCardListCards(hContext, atr, null, UIntPtr.Zero, ptr, &length);

                        if (ret != 0) throw new SCardListCardsException(ret);

                        // Only the first name is used; an ATR that matches no card type yields
                        // null.
                        string[] names = CardSystem.SplitNames(buffer, (int)(uint)length);

                        return (names.Length == 0) ? null : new CardType(names[0]);
                    }
                }
                finally { PcscNative.ReleaseContext(&context); }
            }
        }

        private class CardType : ICardType
        {
            public CardType(string description) { this.Description = description; }

            public string Description { get; private set; }
        }
    }
}
