/*
 * Carries what VipNetRegInfoParser reads from a registration file. A null ExpirationDate means the
 * line was missing or said "never expire".
 */
using System;

namespace Aladdin.EMS.SyncExtension.Workstation.CryptoDevices.VipNet
{
    public class VipNetRegInfo
    {
        public DateTime? Date { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string SerialNumber { get; set; }

        public override string ToString()
        {
            return string.Format("Date: {0}; Expiration Date: {1}; SerialNumber: {2}", Date, ExpirationDate, SerialNumber);
        }
    }
}
