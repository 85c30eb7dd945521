/*
 * Exposes Pro and ProJava applet authentication as IAppletAuth services. Each service builds a PIN
 * protocol and a challenge-response protocol over the same card sender. SelectAuthObject always
 * passes the authenticator to the PIN protocol. Only admin authenticators also reach the
 * challenge-response protocol. Authenticate runs just the PIN sequence. PIN setting, unblocking
 * and clearing are not offered.
 */
using System;
using System.Globalization;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.PKCS11;
using log4net;

namespace Aladdin.CAPI.SCard.Pro
{
	internal partial class CProAuth : IAppletAuth, IAppletServiceDescription
	{
		private log4net.ILog _log;

		private CProPinProtocol m_pinAuth;
		private CProChRespProtocol m_chrespAuth;
		private UInt16 m_appletId;
		private CardSenderHolder m_SCard;
		private EtPinPolicySupport m_pinPolicy;

		public CProAuth(Module pkcs11Module, CardSenderHolder scard, UInt16 appletId)
		{
			m_appletId = appletId;
			m_SCard = scard;
			_log = LogManager.GetLogger("ServicesLogging");
			m_pinAuth = new CProPinProtocol(m_SCard);
			m_chrespAuth = new CProChRespProtocol(m_SCard);
			m_pinPolicy = new EtPinPolicySupport(pkcs11Module);
		}

		/// <summary>
		/// Only the logger is set; the protocol fields stay null, so SelectAuthObject and
		/// Authenticate need the full constructor.
		/// </summary>
		public CProAuth()
		{
			_log = LogManager.GetLogger("ServicesLogging");
		}

		/// <summary>
		/// Changing the PIN is not offered by this service.
		/// </summary>
		public virtual void SetPin(String pin, TAuthType pinType)
		{
			throw new NotSupportedException();
		}

		public virtual String DisplayName(CultureInfo culture)
		{
			return "pro java authentication";
		}

		public virtual Type ServiceType
		{
			get { return typeof(IAppletAuth); }
		}

		public virtual IAppletServiceDescription Description
		{
			get { return this; }
		}

		/// <summary>
		/// The PIN protocol receives every authenticator type, so an admin object also becomes the
		/// PIN login object.
		/// </summary>
		public virtual void SelectAuthObject(TAuthType authType, Authentication authObj)
		{
			_log.Debug("SetAuthObject");
			m_pinAuth.SetAuthenticator(authType, authObj);
			if (TAuthType.Admin == authType)
				m_chrespAuth.SetAuthenticator(TAuthType.Admin, authObj);
		}

		/// <summary>
		/// Every call throws NotImplementedException.
		/// </summary>
		public virtual void ClearAuthObjects()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Only the PIN sequence runs; the challenge-response protocol is configured here but not
		/// started.
		/// </summary>
		public virtual void Authenticate()
		{
			_log.Debug("Authenticate");
			m_pinAuth.RunSequence();
		}

		public virtual void UnblockUserByPin(String adminPin)
		{
			throw new NotSupportedException();
		}

		public virtual void UnblockUserByChallResp(String adminPin)
		{
			throw new NotSupportedException();
		}
	}
}

namespace Aladdin.CAPI.SCard.ProJava
{
	internal partial class CProJavaAuth : IAppletAuth, IAppletServiceDescription
	{
		private log4net.ILog _log;

		private UInt16 m_appletId;
		private CardSenderHolder m_SCard;
		private EtPinPolicySupport m_pinPolicy;
		private CProJavaPinProtocol m_pinAuth;
		private CProJavaChRespProtocol m_chrespAuth;

		public CProJavaAuth(Module pkcs11Module, CardSenderHolder scard, UInt16 appletId)
		{
			m_appletId = appletId;
			m_SCard = scard;
			_log = LogManager.GetLogger("ServicesLogging");
			m_pinAuth = new CProJavaPinProtocol(m_SCard);
			m_chrespAuth = new CProJavaChRespProtocol(m_SCard);
			m_pinPolicy = new EtPinPolicySupport(pkcs11Module);
		}

		/// <summary>
		/// Only the logger is set; the protocol fields stay null, so SelectAuthObject and
		/// Authenticate need the full constructor.
		/// </summary>
		public CProJavaAuth()
		{
			_log = LogManager.GetLogger("ServicesLogging");
		}

		public virtual void SetPin(String pin, TAuthType pinType)
		{
			throw new NotSupportedException();
		}

		public virtual String DisplayName(CultureInfo culture)
		{
			return "pro java authentication";
		}

		public virtual Type ServiceType
		{
			get { return typeof(IAppletAuth); }
		}

		public virtual IAppletServiceDescription Description
		{
			get { return this; }
		}

		/// <summary>
		/// The admin authenticator goes to both protocols; every other type reaches only the PIN
		/// protocol.
		/// </summary>
		public virtual void SelectAuthObject(TAuthType authType, Authentication authObj)
		{
			_log.Debug("SelectAuthObject");
			m_pinAuth.SetAuthenticator(authType, authObj);
			if (TAuthType.Admin == authType)
				m_chrespAuth.SetAuthenticator(TAuthType.Admin, authObj);
		}

		public virtual void ClearAuthObjects()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Authenticates through the PIN sequence alone.
		/// </summary>
		public virtual void Authenticate()
		{
			_log.Debug("Authenticate");
			m_pinAuth.RunSequence();
		}

		/// <summary>
		/// Unblocking by admin PIN is not offered by this service.
		/// </summary>
		public virtual void UnblockUserByPin(String adminPin)
		{
			throw new NotSupportedException();
		}

		public virtual void UnblockUserByChallResp(String adminPin)
		{
			throw new NotSupportedException();
		}
	}
}
