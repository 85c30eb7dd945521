/*
 * Defines cache entries that pair a slot number with an applet type and a reader name, and exposes
 * one shared SlotCacheProcessor.
 */
using System.Security;

namespace Aladdin.CAPI.SCard.PKCS11
{
	internal enum SlotCacheTypeEnum
	{
		JC_MODULE = 0,
	}

	internal class CacheElement
	{
		public uint Slot { get; private set; }
		public uint AppletType { get; private set; }
		public string ReaderName { get;private set; }

		public CacheElement(uint slot, uint appletType, string readerName)
		{
			Slot = slot;
			AppletType = appletType;
			ReaderName = readerName;
		}
	}

    internal static class SlotCacheSingleton
    {
        public static SlotCacheProcessor Instance
        {
            get { return m_Processor; }
        }

        static SlotCacheProcessor m_Processor;

        /// <summary>
        /// The static constructor runs once before the first access, so every read of Instance
        /// returns the same processor.
        /// </summary>
        static SlotCacheSingleton()
        {
            m_Processor = new SlotCacheProcessor();
        }
    }
}
