/*
 * Wraps the CPCSPLicense.CPCSPLicense COM object and reads a product's license expiry date through
 * late-bound InvokeMember.
 */
using MelmeLin.Common.Interop;
using System;
using System.Reflection;

namespace Aladdin.EMS.SyncExtension.Workstation.CryptoDevices.NortaVio
{
    internal class CpCspLicense : COMWrapper
    {
        public CpCspLicense()
            : base("CPCSPLicense.CPCSPLicense")
        {
        }

        public DateTime GetExpireDate(string productGuid)
        {
            var date = (DateTime) m_ComType.InvokeMember(
                "GetExpireDate",
                BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance,
                null, m_ComInstance, new object[] {productGuid});

            // The COM value's ticks are relabelled as UTC without shifting, then converted, so
            // midnight from COM becomes 03:00 on a UTC+3 machine.
            var localDate = new DateTime(date.Ticks, DateTimeKind.Utc);

           return localDate.ToLocalTime();
        }
    }
}
