/*
 * Resolves a scope object into the smart-card readers or cards it covers, choosing a branch by the
 * scope's runtime type. A Scope goes to the subclass's own reader enumeration. A single reader or
 * card is passed through the conversion hooks and returned in an array of zero or one elements. An
 * ICardScope enumerates itself, and any other type raises ArgumentException. Card enumeration over
 * a Scope reuses reader enumeration. ConvertCard goes through ConvertReader, so overriding
 * ConvertReader changes both paths.
 */
using System;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
    ///<summary>
    /// Класс "система смарт-карт"
    ///</summary>
    [DebugAspect]
    public abstract class CardSystem
    {
        #region Перечисление считывателей

        // перечисление считывателей
        protected abstract IReader[] EnumerateReaders(Scope scope);

        // перечисление считывателей
        public IReader[] EnumerateReaders(IScope scope)
        {
            // перечислить считыватели
            if (scope is Scope)     return EnumerateReaders((Scope)scope);
            // A reader scope yields at most one reader, and a null from ConvertReader gives an
            // empty array rather than an array holding null.
            if (scope is IReader)
            {
                IReader reader = (IReader)scope;

                // конвертировать считыватель
                reader = ConvertReader(reader); return reader == null ? new IReader[0] : new IReader[] { reader };
            }
            if (scope is ICard)
            {
                // For a card scope the card's own reader is converted, so the result is the reader
                // the card sits in, not a reader found by other means.
                ICard card = (ICard)scope;

                // конвертировать считыватель
                IReader reader = ConvertReader(card.Reader); return reader == null ? new IReader[0] : new IReader[] { reader };
            }
            // Checked last, so a scope that is also a Scope, IReader or ICard takes the earlier
            // branch; every other type is rejected.
            if (scope is ICardScope) return ((ICardScope)scope).EnumerateReaders(); throw new ArgumentException();
        }

        #endregion

        #region Перечисление карт

        // перечисление карт
        public ICard[] EnumerateCards(IScope scope)
        {
            // перечислить карты
            if (scope is Scope) return EnumerateCards((Scope)scope);
            if (scope is ICard)
            {
                // конвертировать карту
                ICard card = ConvertCard((ICard)scope); return card == null ? new ICard[0] : new ICard[] { card };
            }
            // The reader's card is read first, so an empty reader (null card) skips ConvertCard
            // and yields an empty array.
            if (scope is IReader)
            {
                // конвертировать карту
                ICard card = ((IReader)scope).GetCard(); if (card != null) card = ConvertCard(card);

                // перечислить карты
                return card == null ? new ICard[0] : new ICard[] { card };
            }
            if (scope is ICardScope) return ((ICardScope)scope).EnumerateCards(); throw new ArgumentException();
        }

        /// <summary>
        /// Keeps only readers that hold a card, so three readers with one inserted card give a
        /// one-element array; these cards are taken as GetCard returns them, without ConvertCard.
        /// </summary>
        protected virtual ICard[] EnumerateCards(Scope scope)
        {
            // перечислить считыватели
            IReader[] readers = EnumerateReaders(scope); var cards = new System.Collections.Generic.List<ICard>();

            // для всех считывателей
            foreach (IReader reader in readers)
            {
                // при наличии карты
                ICard card = reader.GetCard(); if (card != null) 
                {
                    // добавить карту в список
                    cards.Add(card);
                }
            }
            // вернуть карты
            return cards.ToArray();
        }

        #endregion

        #region Конвертация объектов

        // конвертация считывателя
        public virtual IReader ConvertReader(IReader reader)
        {
            // конвертированный считыватель
            return reader;
        }

        // конвертация карты
        public virtual ICard ConvertCard(ICard card)
        {
            // конвертация считывателя
            IReader reader = ConvertReader(card.Reader);

            // конвертированная карта
            return reader == null ? null : reader.GetCard();
        }

        #endregion
    }
}
