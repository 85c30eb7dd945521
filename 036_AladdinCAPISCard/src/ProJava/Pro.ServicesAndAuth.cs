/*
 * The card-side services for the Java-based variant of the applet, following the same pattern as
 * the non-Java applet and reusing its ProApdu helpers. It also includes the provider method that
 * probes a reader for both applet variants. Services are cached per type and share one card
 * channel. The format service is picked by which PKCS#11 library is in use. Challenge–response
 * here covers only obtaining the challenge and computing the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.Pro;

namespace Aladdin.CAPI.SCard.ProJava
{
	partial class CAppProJava
	{
		// идентификатор аплета libapdu
		private const UInt16 AppletId = 0x2001;

		/// <summary>
		/// Works like the non-Java lookup: one cached instance per type, null for unsupported
		/// types. The difference is that the applet id is 0x2001 and the format service depends on
		/// the library.
		/// </summary>
		public virtual IAppletService GetAppletService(Type serviceType)
		{
			_log.Info("GetAppletService");
			if (m_services.ContainsKey(serviceType)) return (IAppletService)m_services[serviceType];

			IAppletService service = null;
			if (serviceType == typeof(IAppletFS)) service = new CFileSystem(this, m_cardSender, AppletId);
			else if (serviceType == typeof(IAppletInfo)) service = new CProJavaInfo(this, m_cardSender, AppletId);
			else if (serviceType == typeof(ISlAuthenticatorsService)) service = new CSlAuthenticatorsService(m_cardSender, AppletId);
			else if (serviceType == typeof(IAppletFormat))
			{
				// With the ET library formatting uses standard PKCS#11 calls. Otherwise it uses
				// the extension that also sets retry counters and PIN policy, and that path
				// requires a JcModule.
				if (UseSafeNet) service = new AppletFormatPro(GetPKCS11Module(), m_cardSender, m_session);
				else service = new AppletFormatPro2(GetPKCS11Module(), m_cardSender, m_session);
			}
			else if (serviceType == typeof(IAppletAuth))
			{
				// The auth service is created once and reused; later requests return the same
				// object.
				if (m_authService == null) m_authService = new CProJavaAuth(GetPKCS11Module(), m_cardSender, AppletId);
				service = m_authService;
			}
			else if (serviceType == typeof(CPkcs11Auth))
				service = new CProPkcs11Auth(GetPKCS11Module(), AppletId, m_session as ReaderSession, m_cardSender);

			if (service != null) m_services[serviceType] = service;
			return service;
		}

		// аплет есть на смарт-карте: его модуль PKCS#11 загружается и имеет слот аплета для считывателя
		internal bool FoundOnReader()
		{
			// Any environment problem makes the applet count as absent.
			if (checkEnviroment().Any()) return false;
			// Checks for a slot of the Java model, so each of the two applets matches only slots
			// of its own model.
			if (!_useSafeNet) using (JcModule module = new JcModule()) return module.SlotExists(m_session.Reader.Name, JcAppletEnum.model_eTokenProJava);
			using (EtModule module = new EtModule())
			{
				// Absence is signalled by ObjectNotFoundException; other exceptions propagate to
				// the caller.
				try { module.GetSlotIdByReaderName(m_session.Reader.Name); return true; }
				catch (ObjectNotFoundException) { return false; }
			}
		}
	}

	partial class CProJavaAuth
	{
		public virtual void Select()
		{
			_log.Debug("Select");
		}

		public virtual IAuthProtocol[] GetAuthenticators()
		{
			return new IAuthProtocol[] { m_pinAuth, m_chrespAuth };
		}

		// CHANGE REFERENCE DATA (P1 01): новый PIN-код после проверки
		public virtual void ChangeAuthData(TAuthType authType, String newAuthData)
		{
			_log.Debug("ChangeAuthData");
			// Same APDU as the non-Java applet: INS 24, P1 01, P2 set to the PIN type.
			ProApdu.Send(m_SCard, ProApdu.PinCommand(0x24, 0x01, authType, newAuthData), "E_CHANGE_PIN");
		}

		// VERIFY (P1 FF): сброс проверенного PIN-кода пользователя
		public virtual void AuthReset()
		{
			_log.Debug("AuthReset");
			// A header-only VERIFY with P1 FF that resets the user PIN's verified state.
			ProApdu.Send(m_SCard, ProApdu.PinCommand(0x20, 0xFF, TAuthType.User, null), "E_AUTH_RESET");
		}
	}

	partial class CProJavaPinProtocol
	{
		private object InterceptPin(string password)
		{
			_log.Debug("InterceptPin");
			// Returns the entered password unchanged as the PIN value.
			return password;
		}
	}

	partial class CProJavaChRespProtocol
	{
		private void ReceiveChallenge(List<INamedData> exchangeData)
		{
			_log.Debug("ReceiveChallenge");
			// Adds the card's 8-byte challenge to exchangeData as hex under "challenge".
			ProApdu.ReceiveChallenge(m_SCard, exchangeData);
		}

		private void ReceiveResponse(List<INamedData> exchangeData)
		{
			_log.Debug("ReceiveResponse");
			// Requires the "challenge" entry to be present already; adds the "response" entry.
			ProApdu.ReceiveResponse(m_authObj, exchangeData);
		}
	}
}

namespace Aladdin.CAPI.SCard.Pro
{
	partial class CAppProvider
	{
		/// <summary>
		/// Аплеты смарт-карты считывателя: аплет есть, если загружается его модуль PKCS#11 и у
		/// модуля есть слот этого аплета для считывателя.
		/// </summary>
		public virtual IApplet[] GetSCardApplets(IReaderSession readerSession)
		{
			// Both applet objects share one CardSenderHolder built over the reader session.
			_log.Info("GetSCardApplets");
			CardSenderHolder cardSender = new CardSenderHolder(readerSession);
			List<IApplet> applets = new List<IApplet>();

			CAppPro pro = new CAppPro(_environment, cardSender, readerSession);
			// Each variant is probed independently, so the result can hold both, one or neither.
			// An empty array means no applet was found.
			if (pro.FoundOnReader()) applets.Add(pro);

			ProJava.CAppProJava proJava = new ProJava.CAppProJava(_environment, cardSender, readerSession);
			if (proJava.FoundOnReader()) applets.Add(proJava);

			return applets.ToArray();
		}
	}
}
