/*
 * Changes a PIN on a DORSARIO token through its PKCS#11 module, on top of the inherited PKCS#11
 * authentication class. Exactly one authenticator must be active. It can change a PIN of its own
 * type using its current PIN, and an Admin can set the User PIN without knowing it.
 */
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.PKCS11.DORSARIO;
using log4net;
using System;
using System.ComponentModel;
using System.Linq;
using Aladdin.CAPI.SCard.Dorsario.Localization;
using Aladdin.CAPI.SCard.Localization;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.Dorsario
{
	class AuthService : CPkcs11Auth
	{
		[DebugAspect]
		public AuthService() : base(new DorsarioModule("isbc_pkcs11_main.dll")) { }

		[DebugAspect]
		public AuthService(ReaderSession readerSession)
			: base(new DorsarioModule("isbc_pkcs11_main.dll"), readerSession) { }

		[DebugAspect]
		public override void ChangeAuthData(TAuthType authType, string newAuthData)
		{
			m_log.Debug(string.Format("AuthType: {0}", authType.ToString()));
			// Zero active authenticators, or two or more, are rejected before any module call, so
			// the First() below always sees exactly one.
			if (m_active_authenticators.Count == 0)
			{
				throw new AuthenticationException(Message.E_NO_AUTHENTICATORS_SELECTED);
			}

			if (m_active_authenticators.Count >= 2)
			{
				throw new AuthenticationException(Message.E_TOO_MANY_AUTHENTICATORS_SELECTED);
			}

			CPkcs11LoginProtocol active_authenticator = m_active_authenticators.First() as CPkcs11LoginProtocol;

			if (active_authenticator.AuthType == TAuthType.NotDefined)
			{
				throw new InvalidEnumArgumentException(Message.E_NO_AUTH_TYPE_SELECTED);
			}
			
			// A matching type passes the old and new PIN (User changing User). Admin changing User
			// uses InitPIN instead. Any other pair, such as User changing Admin, throws.
			if (active_authenticator.AuthType == authType)
			{
				m_Module.SetPIN(Pkcs11Session, active_authenticator.GetPin(), newAuthData);
			}
			else if (active_authenticator.AuthType == TAuthType.Admin && authType == TAuthType.User)
			{
				m_Module.InitPIN(Pkcs11Session, newAuthData);
			}
			else
			{
				throw new InvalidEnumArgumentException(String.Format(CommonMessage.E_INVALID_USER_TYPE_FOR_CHANGE_AUTH_DATA,
					active_authenticator.AuthType.ToString(), authType.ToString()));
			}
		}
	}
}
