/*
 * Info services for the DataStore applet on a given reader and slot. The PIN try counters are read
 * from the PKCS#11 module's DataStore PIN counters. The JaCarta-3 subclass changes only total
 * memory, which it reports through memoryTotalEx.
 */
using System;

using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.DataStore
{
    class DataStoreInfo : JcPkcs11InfoService
    {
        public DataStoreInfo(String readerName, UInt32 slot) :
            base(readerName, PKCS11.JcAppletEnum.modelDataStore, slot)
        {
        }

        public DataStoreInfo()
        {
        }

        public override UInt32? AdminPINTrysMax()
        {
            // Each counter method reads the counters from the card again, so every call reflects
            // the card's state at that moment.
            JC_DS_PIN_COUNTERS counters = Pkcs11Module.DataStore.GetPinCounters(this.Slot);
            return (UInt32?)counters.AdminMaxErrors;
        }

        public override UInt32? AdminPINTrysCurrent()
        {
            JC_DS_PIN_COUNTERS counters = Pkcs11Module.DataStore.GetPinCounters(this.Slot);
            return (UInt32?)counters.AdminPinErrors;
        }

        public override String DisplayName(System.Globalization.CultureInfo culture)
        {
            return "DataStore info service";
        }

        public override UInt32? UserPINTrysMax()
        {
            JC_DS_PIN_COUNTERS counters = Pkcs11Module.DataStore.GetPinCounters(this.Slot);
            return (UInt32?)counters.UserMaxErrors;
        }

        public override UInt32? UserPINTrysCurrent()
        {
            JC_DS_PIN_COUNTERS counters = Pkcs11Module.DataStore.GetPinCounters(this.Slot);
            return (UInt32?)counters.UserPinErrors;
        }
    }

    class DataStoreInfo_JC3 : DataStoreInfo
    {
        public DataStoreInfo_JC3(String readerName, UInt32 slot) :
            base(readerName, slot)
        {
        }

        /// <summary>
        /// On JaCarta-3 the total memory comes from the base service's memoryTotalEx.
        /// </summary>
        public override uint memoryTotal()
        {
            return memoryTotalEx();
        }
    }
}
