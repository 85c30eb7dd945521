namespace Aladdin.CAPI.PKCS11
{
    using System;

    /// <summary>
    /// Exposes PKCS#11 slots as readers and the slots holding tokens as cards, all bound to the
    /// provider's first store.
    /// </summary>
    public class CardSystem : Aladdin.CAPI.CardSystem
    {
  // Конструктор / Destructor
  public CardSystem(BaseProvider provider) { this.store = (ProviderStore)provider.GetStores(Scope.Any)[0]; }

  // Список подключенных считывателей
  protected override IReader[] EnumerateReaders(Scope scope)
  {
   // Проверить область видимости
   if (!scope.Equals(Scope.System) && !scope.Equals(Scope.Any)) return new IReader[0];

   // Вернуть массив считывателей
   uint[]     slots = ((BaseProvider)store.Provider).Module.GetSlotList(false);
   // GetSlotList(false) lists every slot, so empty readers are included here, unlike in
   // EnumerateCards.
   IReader[] slots2 = new IReader[slots.Length]; for (int i = 0; i < slots.Length; i++)
   {
    slots2[i] = new Slot(store, slots[i]);
   }
   return slots2;
  }

  // Список подключенных карт
  protected override ICard[] EnumerateCards(Scope scope)
  {
   // Проверить область видимости
   if (!scope.Equals(Scope.System) && !scope.Equals(Scope.Any)) return new ICard[0];

   // Вернуть массив карт 
   uint[]  slots = ((BaseProvider)store.Provider).Module.GetSlotList(true);
   ICard[] cards = new ICard[slots.Length]; for (int i = 0; i < slots.Length; i++)
   {
    // Only slots with a token present are listed, so each one can be wrapped in a Token.
    cards[i] = new Token(new Slot(store, slots[i]));
   }
   return cards;
  }

  // Определить считыватель
  public override Aladdin.CAPI.IReader ConvertReader(Aladdin.CAPI.IReader reader)
  {
   // Проверить тип передачи
   if (typeof(Slot).IsAssignableFrom(reader.GetType())) return reader;

   // Найти слот по имени считывателя
   ValueType slotID = ((BaseProvider)store.Provider).FindSlot(reader.Name); if (slotID != null)
   {
    // Readers from other systems are mapped by name. Null means no slot with a present token has
    // that description.
    return new Slot(store, (uint)slotID);
   }
   return null;
  }

  // Хранилище контейнеров
  private ProviderStore store;
    }
}
