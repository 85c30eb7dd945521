using System;
using log4net;
using System.Globalization;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.Cryptotoken
{
    /// <summary>
    /// Both the admin and user maximums come from the same MaxPinErrors field, so the two always
    /// report the same limit.
    /// </summary>
    class CryptotokenInfo : JcPkcs11InfoService
    {
        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="readerName">Имя ридера</param>
        /// <param name="slot">Слот для pkcs#11</param>
        public CryptotokenInfo(string readerName, uint slot) : base(readerName, JcAppletEnum.modelGost, slot) { }

        /// <summary>
        /// Конструтор без параметров
        /// </summary>
        public CryptotokenInfo() { }

        /// <summary>
        /// maximum trys for admin pin code
        /// </summary>
        public override UInt32? AdminPINTrysMax()
        {
            // Each query reads the counters from the token again for Slot, so successive calls can
            // see different values if PINs are tried in between.
            JC_CT1_PIN_COUNTERS counters = Pkcs11Module.Cryptotoken.GetPinCounters(Slot);
            return counters.MaxPinErrors;
        }

        /// <summary>
        /// current trys for admin pin code
        /// </summary>
        public override UInt32? AdminPINTrysCurrent()
        {
            JC_CT1_PIN_COUNTERS counters = Pkcs11Module.Cryptotoken.GetPinCounters(Slot);
            // This returns the admin error count from the counters structure, and the caller
            // receives it as the "current" value.
            return counters.AdminPinErrors;
        }

        /// <summary>
        /// display name
        /// </summary>
        public override String DisplayName(CultureInfo culture)
        {
            return "Cryptotoken info service";
        }

        /// <summary>
        /// maximum trys for user pin code
        /// </summary>
        public override UInt32? UserPINTrysMax()
        {
            JC_CT1_PIN_COUNTERS counters = Pkcs11Module.Cryptotoken.GetPinCounters(Slot);
            return counters.MaxPinErrors;
        }

        /// <summary>
        /// current trys for user pin code
        /// </summary>
        public override UInt32? UserPINTrysCurrent()
        {
            JC_CT1_PIN_COUNTERS counters = Pkcs11Module.Cryptotoken.GetPinCounters(Slot);
            // This reads UserPinErrors from a fresh counters read, independent of the admin query.
            return counters.UserPinErrors;
        }
    }
}
