/*
 * Gives the serialization layer the concrete argument and result classes of the server actions, so
 * they can be recognized when sent through their base types. GetTypes builds a new list on each
 * call, and each Args class is listed next to its matching Result class. A new server action is
 * added here as such a pair.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Common.WCF;
using MelmeLin.Admin.Interfaces.ServerActions;

namespace Aladdin.EMS.Common.ServerActions
{
	public class ServerActionKnownTypeResolver : IKnownTypeResolver
	{
		#region IKnownTypeResolver Members

		/// <summary>
		/// Returns 36 types, 18 Args/Result pairs in all. List order has no meaning, since the
		/// resolver only exposes the set.
		/// </summary>
		public IEnumerable<Type> GetTypes()
		{
			List<Type> types = new List<Type>();

			types.Add(typeof(GetMsCertAuthoritiesArgs));
			types.Add(typeof(GetMsCertAuthoritiesResult));

			types.Add(typeof(GetCaTemplatesArgs));
			types.Add(typeof(GetCaTemplatesResult));
			types.Add(typeof (GetCaTemplateInfoArgs));
			types.Add(typeof (GetCaTemplateInfoResult));
			types.Add(typeof (GetCaAdaptersInfoArgs));
			types.Add(typeof (GetCaAdaptersInfoResult));
			types.Add(typeof (RevokeTokenObjectArgs));
			types.Add(typeof (RevokeTokenObjectResult));
			types.Add(typeof (RevokeWorkstationCertificateObjectArgs));
			types.Add(typeof (RevokeWorkstationCertificateObjectResult));
			types.Add(typeof (GetUniqueUserKeysArgs));
			types.Add(typeof (GetUniqueUserKeysResult));
			types.Add(typeof(GetCpCaVersionArgs));
			types.Add(typeof(GetCpCaVersionResult));
			types.Add(typeof (GetCpCaContainersArgs));
			types.Add(typeof (GetCpCaContainersResult));
			types.Add(typeof (BlockTokenObjectArgs));
			types.Add(typeof (BlockTokenObjectResult));
			types.Add(typeof (ValidateCertificateArgs));
			types.Add(typeof(ValidateCertificateResult));

			// The pairs from here on are for device-count checks, JAS settings and status, syslog
			// and email test messages, and email transport configuration.
			types.Add(typeof(CheckCryptoDeviceCountArgs));
			types.Add(typeof(CheckCryptoDeviceCountResult));
			types.Add(typeof(CheckJasSettingsArgs));
			types.Add(typeof(CheckJasSettingsResult));
			types.Add(typeof(GetJasStatusArgs));
			types.Add(typeof(GetJasStatusResult));
			types.Add(typeof(SendSyslogTestMessageArgs));
			types.Add(typeof(SendSyslogTestMessageResult));
			types.Add(typeof(SendEmailTestMessageArgs));
			types.Add(typeof(SendEmailTestMessageResult));
			types.Add(typeof(GetEmailNotificationTransportConfigArgs));
			types.Add(typeof(GetEmailNotificationTransportConfigResult));
			types.Add(typeof(GetJasConnectionSettingsArgs));
			types.Add(typeof(GetJasConnectionSettingsResult));

			return types;
		}
		#endregion
	}
}
