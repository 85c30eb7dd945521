using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Кэш слотов модуля: соответствие (считыватель, тип апплета) -> слот, обновляемый
    /// SlotCacheProcessor в фоновом потоке.
    /// </summary>
    internal abstract class SlotCache
    {
        private List<CacheElement> m_Elements = new List<CacheElement>();

        /// <summary>
        /// Перечисляет слоты со смарт-картами.
        /// </summary>
        protected abstract IEnumerable<CacheElement> ReadSlots();

        public void UpdateCache()
        {
            List<CacheElement> elements = ReadSlots().ToList();
            lock (this) m_Elements = elements;
        }

        public uint FindSlot(string reader, uint appType)
        {
            // слот, не найденный в кэше (например, до первого обновления), ищется в модуле
            CacheElement element = Find(reader, appType);
            if (element == null) { UpdateCache(); element = Find(reader, appType); }

            if (element == null)
                throw new ObjectNotFoundException(reader);
            return element.Slot;
        }

        private CacheElement Find(string reader, uint appType)
        {
            lock (this) return m_Elements.FirstOrDefault(e => e.ReaderName == reader && e.AppletType == appType);
        }
    }

    /// <summary>
    /// Кэш слотов модуля jaCarta: апплет слота определяется по модели смарт-карты (описание
    /// значения JcAppletEnum).
    /// </summary>
    internal class JcSlotCache : SlotCache
    {
        private JcModule m_Module;

        protected override IEnumerable<CacheElement> ReadSlots()
        {
            if (m_Module == null) m_Module = new JcModule();

            foreach (uint slot in m_Module.GetSlotList(true))
            {
                string model = m_Module.GetTokenInfo(slot).ID.Model;

                JcAppletEnum applet = Enum.GetValues(typeof(JcAppletEnum)).Cast<JcAppletEnum>()
                    .FirstOrDefault(value => m_Module.GetEnumDescription(value) == model);

                yield return new CacheElement(slot, (uint)applet, m_Module.GetSlotInfo(slot).SlotDescription);
            }
        }
    }
}
