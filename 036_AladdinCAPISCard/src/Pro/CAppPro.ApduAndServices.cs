/*
 * Authentication, formatting and service lookup for the card applet, built on ISO 7816-4 APDUs and
 * a PKCS#11 module. ProApdu holds the shared helpers. It builds PIN commands and sends them,
 * turning any status word other than 9000 into CLibApduException. It also drives the
 * challenge–response exchange: ReceiveChallenge stores the card's challenge, ReceiveResponse
 * encrypts it through CProResponseGenerator, and ApplyResponse sends the result back, all through
 * one list of named hex values that must be filled in that order. CAppPro hands out services
 * cached per type, and the format classes report failures through the progress callback instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography;
using System.Text;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.Pro
{
	// Таблица функций расширения ETCK библиотеки etPKCS11 (указатель без описания полей)
	public struct tag_ETCK_FUNCTION_LIST_EX {}

	// Таблица функций расширения JC библиотеки jcPKCS11-2 (указатель без описания полей)
	public struct JC_FUNCTION_LIST {}

	// Команды APDU сервисов аутентификации eToken PRO (ISO 7816-4)
	internal static class ProApdu
	{
		// команда с PIN-кодом (P2 - тип PIN-кода), без данных при pin == null
		public static byte[] PinCommand(byte ins, byte p1, TAuthType authType, string pin)
		{
			// A null PIN gives an empty body, and so does an empty string. Either way the command
			// is a four-byte header-only APDU.
			byte[] data = (pin == null) ? new byte[0] : Encoding.UTF8.GetBytes(pin);
			// Example: PIN "1234" gives 4 data bytes, so the command is 9 bytes: 00, ins, p1,
			// type, 04, then the four PIN bytes.
			byte[] command = new byte[(data.Length == 0) ? 4 : 5 + data.Length];
			command[0] = 0x00; command[1] = ins; command[2] = p1; command[3] = (byte)authType;
			// Lc is a single byte, so it carries PIN lengths of up to 255 bytes.
			if (data.Length != 0) { command[4] = (byte)data.Length; data.CopyTo(command, 5); }
			return command;
		}

		// выполнить команду; ответ без слова состояния, ошибка смарт-карты - CLibApduException
		public static byte[] Send(CardSenderHolder scard, byte[] command, string error)
		{
			// The last two bytes of the reply are the status word (SW1 SW2) and everything before
			// them is data.
			byte[] resp = scard.SendCommand(command);
			// Example: a reply ending in 90 00 gives sw = 0x9000. A reply shorter than two bytes
			// gets sw = 0, which always fails the next check, so the copy below only runs when at
			// least two bytes are present.
			int sw = (resp.Length < 2) ? 0 : (resp[resp.Length - 2] << 8) | resp[resp.Length - 1];
			// The error argument is a resource key passed to Localizator. The raw status word
			// travels with the exception so callers can tell card errors apart.
			if (sw != 0x9000) throw new CLibApduException(Localizator.GetString(error), (uint)sw);
			byte[] data = new byte[resp.Length - 2]; Array.Copy(resp, data, data.Length);
			return data;
		}

		// вызов смарт-карты (GET CHALLENGE, 8 байт) в виде "challenge"
		public static void ReceiveChallenge(CardSenderHolder scard, List<INamedData> exchangeData)
		{
			// GET CHALLENGE (INS 84) with Le = 8 asks the card for an 8-byte random value. It is
			// stored as a hex string under "challenge" for ReceiveResponse to find.
			byte[] challenge = Send(scard, new byte[] { 0x00, 0x84, 0x00, 0x00, 0x08 }, "E_CHALL_RESP");
			exchangeData.Add(new CIdentityData("challenge", new SoapHexBinary(challenge).ToString()));
		}

		// ответ на вызов по ключу администратора в виде "response"
		public static void ReceiveResponse(Authentication authObj, List<INamedData> exchangeData)
		{
			// authObj must be a PasswordAuthentication; the identity lambda makes the callback
			// return the entered password string unchanged.
			string password = (string)(authObj as PasswordAuthentication).PasswordCallback(null, (string value) => value);
			List<INamedData> parameters = new List<INamedData>();
			// The "challenge" entry must already be in exchangeData, so ReceiveChallenge has to
			// run first.
			parameters.Add(exchangeData.Find(new CIdentityFind("challenge").CheckName));
			// The password's UTF-8 bytes, hex-encoded, become the 3DES key in
			// CProResponseGenerator.
			parameters.Add(new CIdentityData("password", new SoapHexBinary(Encoding.UTF8.GetBytes(password)).ToString()));
			byte[] response = new CProResponseGenerator(parameters).GetResponse();
			// The encrypted challenge is stored as "response", which ApplyResponse later sends to
			// the card.
			exchangeData.Add(new CIdentityData("response", new SoapHexBinary(response).ToString()));
		}

		// форматирование стандартными функциями PKCS#11: пароли администратора и пользователя, метка
		public static void InitToken(Module module, IReaderSession session, FormatParams formatParams)
		{
			// The slot is looked up from the reader name on every call rather than cached.
			uint slot = module.GetSlotIdByReaderName(session.Reader.Name);
			// PKCS#11 C_InitToken is refused while sessions are open on the slot, so every session
			// is closed first.
			module.CloseAllSessions(slot);
			// C_InitToken sets the administrator PIN and the label. The user PIN must then be set
			// separately, which the session below does.
			module.InitToken(slot, formatParams["soPIN"].Value, formatParams["label"].Value);

			// The session is read-write because InitPIN changes token state.
			uint hSession = module.OpenSession(slot, CKF.RW_SESSION | CKF.SERIAL_SESSION);
			try
			{
				// The administrator logs in with the SO PIN that was just written, so
				// initialisation must have succeeded before this point.
				module.Login(hSession, CKU.SO, formatParams["soPIN"].Value);
				module.InitPIN(hSession, formatParams["userPIN"].Value);
				module.Logout(hSession);
			}
			finally { module.CloseSession(hSession); }
		}

		// смарт-карта инициализирована (CKF_TOKEN_INITIALIZED)
		public static bool IsFormatted(Module module, IReaderSession session)
		{
			uint slot = module.GetSlotIdByReaderName(session.Reader.Name);
			// Token flags are read afresh from the module each time, so the result reflects the
			// card's current state.
			return ((TokenInfoFlags)module.GetTokenInfo(slot).Flags).HasFlag(TokenInfoFlags.FLAG_CKF_TOKEN_INITIALIZED);
		}
	}

	partial class CAppPro
	{
		// идентификатор аплета libapdu
		private const UInt16 AppletId = 0x1002;

		/// <summary>
		/// Services are cached per requested type in m_services, so repeated requests return the
		/// same instance. An unsupported type returns null and is never cached.
		/// </summary>
		public virtual IAppletService GetAppletService(Type serviceType)
		{
			_log.Info("GetAppletService");
			if (m_services.ContainsKey(serviceType)) return (IAppletService)m_services[serviceType];

			IAppletService service = null;
			// Every service shares the one m_cardSender channel and is created with this applet's
			// libapdu id 0x1002.
			if (serviceType == typeof(IAppletFS)) service = new CFileSystem(this, m_cardSender, AppletId);
			else if (serviceType == typeof(IAppletInfo)) service = new CProInfo(this, m_cardSender, AppletId);
			else if (serviceType == typeof(ISlAuthenticatorsService)) service = new CSlAuthenticatorsService(m_cardSender, AppletId);
			else if (serviceType == typeof(IAppletFormat)) service = new AppletFormatPro(GetPKCS11Module(), m_cardSender, m_session);
			else if (serviceType == typeof(IAppletAuth))
			{
				// The auth service is also kept in m_authService, so the same instance survives
				// independently of the m_services cache.
				if (m_authService == null) m_authService = new CProAuth(GetPKCS11Module(), m_cardSender, AppletId);
				service = m_authService;
			}
			else if (serviceType == typeof(CPkcs11Auth))
				service = new CProPkcs11Auth(GetPKCS11Module(), AppletId, m_session as ReaderSession, m_cardSender);

			// Only non-null services are cached, so an unknown type is looked up again on each
			// call.
			if (service != null) m_services[serviceType] = service;
			return service;
		}

		// модуль PKCS#11, выбранный по окружению и считывателю
		Module GetPKCS11Module()
		{
			// A new module object is created on every call. UseSafeNet chooses between the two
			// PKCS#11 libraries, and the same choice steers FoundOnReader.
			if (UseSafeNet) return new EtModule(); else return new JcModule();
		}

		// аплет есть на смарт-карте: его модуль PKCS#11 загружается и имеет слот аплета для считывателя
		internal bool FoundOnReader()
		{
			// Any environment issue, such as a PKCS#11 library that failed to load, means the
			// applet is treated as absent without touching the card.
			if (System.Linq.Enumerable.Any(checkEnviroment())) return false;
			// With the JC library, presence means the module reports a slot of this applet's model
			// for the reader. The module is disposed right after the check.
			if (!_useSafeNet) using (JcModule module = new JcModule()) return module.SlotExists(m_session.Reader.Name, JcAppletEnum.model_eTokenPro);
			using (EtModule module = new EtModule())
			{
				// With the ET library, presence means only that a slot resolves for the reader
				// name; ObjectNotFoundException marks absence, and any other exception propagates.
				try { module.GetSlotIdByReaderName(m_session.Reader.Name); return true; }
				catch (ObjectNotFoundException) { return false; }
			}
		}
	}

	partial class AppletFormatPro
	{
		// форматирование через etPKCS11 (функции расширения ETCK не описаны: стандартные функции)
		public virtual void Execute(FormatParams formatParams, ProgressCallback formatStatus)
		{
			// Any exception from initialisation is caught and passed to ReportError with its
			// message, so callers learn of failure only through formatStatus.
			_log.Info("Execute");
			try
			{
				// Only the soPIN, userPIN and label parameters are used on this path.
				ProApdu.InitToken(m_module, m_session, formatParams);
				// The callback is optional; a null formatStatus skips the success notice.
				if (null != formatStatus) formatStatus(null, true, "Token initialized successfully");
			}
			catch (Exception ex) { ReportError(formatStatus, ex.Message); }
		}

		public virtual bool IsFormatted()
		{
			// Shares ProApdu's CKF_TOKEN_INITIALIZED check with the other format class.
			return ProApdu.IsFormatted(m_module, m_session);
		}
	}

	partial class AppletFormatPro2
	{
		// форматирование через расширение JC_PJ_InitToken: пароли, счетчики попыток, политика PIN
		public virtual void Execute(FormatParams formatParams, ProgressCallback formatStatus)
		{
			_log.Info("Execute");
			// The PIN byte arrays are passed to native code by address, so they are pinned to keep
			// the garbage collector from moving them during the call.
			byte[] soPin = Encoding.UTF8.GetBytes(formatParams["soPIN"].Value);
			byte[] userPin = Encoding.UTF8.GetBytes(formatParams["userPIN"].Value);
			GCHandle soHandle = GCHandle.Alloc(soPin, GCHandleType.Pinned);
			GCHandle userHandle = GCHandle.Alloc(userPin, GCHandleType.Pinned);
			try
			{
				// The handles are allocated before the try, so the finally always has valid
				// handles to free.
				uint slot = m_module.GetSlotIdByReaderName(m_session.Reader.Name);

				_JC_PJ_INITIALIZATION_INFO info = new _JC_PJ_INITIALIZATION_INFO();
				// The label is padded with spaces to 32 characters and cut to 32. Example: "Token"
				// becomes "Token" followed by 27 spaces.
				info.label = Encoding.UTF8.GetBytes(formatParams["label"].Value.PadRight(32).Substring(0, 32));
				info.soPin = soHandle.AddrOfPinnedObject(); info.ulSoPinLen = (uint)soPin.Length;
				// The "maxAttemptsUserA" parameter sets the administrator's retry limit, and
				// "maxAttemptsUser" sets the user's.
				info.ulSoMaxTriesCount = formatParams["maxAttemptsUserA"].ValueAsUInt;
				info.userPin = userHandle.AddrOfPinnedObject(); info.ulUserPinLen = (uint)userPin.Length;
				info.ulUserMaxTriesCount = formatParams["maxAttemptsUser"].ValueAsUInt;
				// Boolean parameters become 1 or 0 because the native structure holds them as
				// integers.
				info.toBeChanged = (byte)(formatParams["userMustChange"].ValueAsBoolean ? 1 : 0);
				info.pinPolicy.ulMinAge = formatParams["minPinAge"].ValueAsUInt;
				info.pinPolicy.ulMaxAge = formatParams["maxPinAge"].ValueAsUInt;
				info.pinPolicy.ulWarningPeriod = formatParams["warnPeriod"].ValueAsUInt;
				info.pinPolicy.ulMinLen = formatParams["pinLen"].ValueAsUInt;
				info.pinPolicy.ulHistorySize = formatParams["historySize"].ValueAsUInt;
				info.pinPolicy.ulMaxConsRepeat = formatParams["repeated"].ValueAsUInt;
				info.pinPolicy.ComplexityReq = (uint)(formatParams["mixChars"].ValueAsBoolean ? 1 : 0);
				info.pinPolicy.Uppercase = formatParams["upper"].ValueAsUInt;
				info.pinPolicy.Lowercase = formatParams["lower"].ValueAsUInt;
				info.pinPolicy.Numerals = formatParams["numbers"].ValueAsUInt;
				info.pinPolicy.SpecChar = formatParams["special"].ValueAsUInt;
				info.cachePolicy = formatParams["etckCacheMode"].ValueAsUInt;
				info.auth2nd = formatParams["etckSecAuthConditional"].ValueAsUInt;

				// Sessions are closed before the extension call, as with standard initialisation.
				m_module.CloseAllSessions(slot);
				((JcModule)m_module).ProJava.InitTokenEx(slot, info);
				// Success is reported only after InitTokenEx returns without throwing.
				if (null != formatStatus) formatStatus(null, true, "Token initialized successfully");
			}
			catch (Exception ex) { ReportError(formatStatus, ex.Message); }
			finally { soHandle.Free(); userHandle.Free(); }
		}

		/// <summary>
		/// Uses the same initialised-flag check as AppletFormatPro, even though formatting here
		/// goes through a different call.
		/// </summary>
		public virtual bool IsFormatted()
		{
			return ProApdu.IsFormatted(m_module, m_session);
		}
	}

	partial class CProAuth
	{
		public virtual void Select()
		{
			// No SELECT command is sent; the call only logs.
			_log.Debug("Select");
		}

		public virtual IAuthProtocol[] GetAuthenticators()
		{
			// The PIN protocol comes first and challenge–response second; callers see them in this
			// order.
			return new IAuthProtocol[] { m_pinAuth, m_chrespAuth };
		}

		// CHANGE REFERENCE DATA (P1 01): новый PIN-код после проверки
		public virtual void ChangeAuthData(TAuthType authType, String newAuthData)
		{
			_log.Debug("ChangeAuthData");
			// INS 24 with P1 01 carries only the new PIN. The card accepts it only if the relevant
			// PIN was verified earlier in the session, and any refusal surfaces as
			// CLibApduException keyed "E_CHANGE_PIN".
			ProApdu.Send(m_SCard, ProApdu.PinCommand(0x24, 0x01, authType, newAuthData), "E_CHANGE_PIN");
		}

		// VERIFY (P1 FF): сброс проверенного PIN-кода пользователя
		public virtual void AuthReset()
		{
			_log.Debug("AuthReset");
			// VERIFY (INS 20) with P1 FF and no data is a header-only command that clears the user
			// PIN's verified state.
			ProApdu.Send(m_SCard, ProApdu.PinCommand(0x20, 0xFF, TAuthType.User, null), "E_AUTH_RESET");
		}
	}

	partial class CProPinProtocol
	{
		private object InterceptPin(string password)
		{
			_log.Debug("InterceptPin");
			// The password is passed through unchanged as the PIN value.
			return password;
		}
	}

	partial class CProChRespProtocol
	{
		private void ReceiveChallenge(List<INamedData> exchangeData)
		{
			_log.Debug("ReceiveChallenge");
			// Delegates to the shared helper, which stores the card's challenge in exchangeData.
			ProApdu.ReceiveChallenge(m_SCard, exchangeData);
		}

		private void ReceiveResponse(List<INamedData> exchangeData)
		{
			_log.Debug("ReceiveResponse");
			// Depends on the "challenge" entry that ReceiveChallenge added.
			ProApdu.ReceiveResponse(m_authObj, exchangeData);
		}

		// EXTERNAL AUTHENTICATE ключом администратора
		private void ApplyResponse(List<INamedData> exchangeData)
		{
			_log.Debug("ApplyResponse");
			// The "response" entry from ReceiveResponse is decoded from hex back to bytes.
			byte[] response = SoapHexBinary.Parse(exchangeData.Find(new CIdentityFind("response").CheckName).Value()).Value;
			byte[] cmd = new byte[5 + response.Length];
			// EXTERNAL AUTHENTICATE is INS 82, with P2 set to the key number. Example: an 8-byte
			// response gives a 13-byte command, 00 82 00 keyID 08 followed by the response bytes.
			cmd[0] = 0x00; cmd[1] = 0x82; cmd[2] = 0x00; cmd[3] = (byte)m_keyID; cmd[4] = (byte)response.Length;
			response.CopyTo(cmd, 5);
			ProApdu.Send(m_SCard, cmd, "E_CHALL_RESP");
		}
	}
}

namespace Aladdin.CAPI.SCard
{
	/// <summary>
	/// Политика PIN-кода eToken: модуль PKCS#11 и (для живой смарт-карты) считыватель, политика
	/// которого читается.
	/// </summary>
	internal class EtPinPolicySupport
	{
		/// <summary>
		/// The module whose PIN policy is read.
		/// </summary>
		private readonly Module m_module;
		/// <summary>
		/// The reader name is null when the one-argument constructor is used.
		/// </summary>
		private readonly string m_readerName;

		public EtPinPolicySupport(Module module) : this(module, null) {}

		public EtPinPolicySupport(Module module, string readerName)
		{
			m_module = module; m_readerName = readerName;
		}
	}
}

namespace Aladdin.CAPI.SCard.ApduServices
{
	/// <summary>
	/// Ответ на вызов eToken PRO: вызов ("challenge"), зашифрованный 3DES (ECB) на ключе
	/// администратора ("password").
	/// </summary>
	public class CProResponseGenerator : IGenerateResponse
	{
		/// <summary>
		/// Named parameters that must include "challenge" and "password" entries, both as hex
		/// strings.
		/// </summary>
		List<INamedData> m_params;

		public CProResponseGenerator(List<INamedData> paramResp)
		{
			m_params = paramResp;
		}

		public byte[] GetResponse()
		{
			// Both values are looked up by name and decoded from hex; the list is read only when
			// GetResponse runs, not at construction.
			byte[] challenge = SoapHexBinary.Parse(m_params.Find(new CIdentityFind("challenge").CheckName).Value()).Value;
			byte[] key = SoapHexBinary.Parse(m_params.Find(new CIdentityFind("password").CheckName).Value()).Value;

			// The key comes from the password bytes, so TripleDES accepts it only if it is 16 or
			// 24 bytes long; other lengths make CreateEncryptor throw.
			using (TripleDES des = TripleDES.Create())
			{
				// ECB with no padding encrypts each 8-byte block on its own, so the challenge
				// length must be a multiple of 8. An 8-byte challenge yields an 8-byte response.
				des.Mode = System.Security.Cryptography.CipherMode.ECB; des.Padding = System.Security.Cryptography.PaddingMode.None;
				// ECB uses no IV, so null is passed for it.
				using (ICryptoTransform encryptor = des.CreateEncryptor(key, null))
					return encryptor.TransformFinalBlock(challenge, 0, challenge.Length);
			}
		}
	}
}
