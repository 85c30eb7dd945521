/*
 * Builds a short localized description of a certificate: its subject, or a not-defined placeholder
 * when the subject is empty, then its serial number on the next line.
 */
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Resource = MelmeLin.Admin.Interfaces.Localization.Messages;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    public static class X509Certificate2Extensions
    {
        public static string GetInfo(this X509Certificate2 certificate)
        {
            // A null certificate yields an empty string rather than an exception.
            if (certificate == null)
                return string.Empty;
            var info = new StringBuilder();
            // Поле "Имя"
            string subject = !string.IsNullOrEmpty(certificate.Subject)
				? certificate.Subject
				: Resource.I_EAP_COMMON_DATA_OBJECT_NO_DEFINED;
			info.AppendFormat(Resource.I_EAP_COMMON_DATA_OBJECT_SUBJECT, subject);
			info.AppendLine();
			
			// Поле "Серийный номер"
            info.AppendFormat(Resource.I_EAP_COMMON_DATA_OBJECT_SERIAL, certificate.SerialNumber);
           
            return info.ToString();
        }
    }
}
