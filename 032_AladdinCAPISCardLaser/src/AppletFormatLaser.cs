/*
 * Formats a Laser applet through its PKCS#11 module and handles the admin login that formatting
 * needs. ExecuteAsync hands this instance, the format parameters and the caller's UI culture to a
 * FormatFunctor whose DoFormat runs on a new thread. LoginByAdminPinOr3des reads the applet's auth
 * status and, by admin key type, refuses, logs in with the SO PIN, or runs a challenge-response
 * sequence. That sequence's callbacks share the slot, session and module that are stored in fields
 * just before it runs. IsFormatted reads the token's initialized flag, and the class also serves
 * as its own IAppletFormat description.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Threading;
using System.Reflection;
using System.Xml.Serialization;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.PKCS11;

using log4net;

namespace Aladdin.CAPI.SCard.Laser
{
	#region AppletFormatLaser
	partial class AppletFormatLaser : IAppletFormat, IAppletServiceDescription
	{
		log4net.ILog m_logger;
		IReaderSession m_session;
		CardSenderHolder m_SCard;
		FormatParams m_FormatParams;
		IEnvironment m_Environment;

		/// <summary>
		/// Slot, session and module of the current challenge-response login; LoginByAdminPinOr3des
		/// sets them right before RunSequence and JC20_ApplyResponse reads them, so they only hold
		/// for the sequence in progress.
		/// </summary>
		uint m_currentSlotId;
		uint m_currentSession;
		Aladdin.CAPI.PKCS11.Module m_pkcsModule;

		/// <summary>
		/// PKCS#11 user type for the security officer, used for the admin PIN login.
		/// </summary>
		const uint CKU_SO = 0;
		/// <summary>
		/// User type passed to Login when the challenge-response answer is applied.
		/// </summary>
		const uint CKU_CHALL_RESP = 0x80000002;
		/// <summary>
		/// PKCS#11 return code thrown by LoginByAdminPinOr3des when the admin key is a 3DES key.
		/// </summary>
		const uint CKR_USER_PIN_NOT_INITIALIZED = 0x102;
		#region private methods
		/// <summary>
		/// PKCS#11 library file; CAppLaser.checkEnviroment loads it to test that the module is
		/// available.
		/// </summary>
		public static string ModuleName => "jcPKCS11-2.dll";

		[return: MarshalAs(UnmanagedType.U1)]
		bool ContainReadername(string containerName)
		{
			// Predicate for Array.FindAll and a plain substring match, so any container whose name
			// contains the reader name anywhere is picked.
			return containerName.Contains(m_session.Reader.Name);
		}

		void RemoveObmelorContainers()
		{
			// Only runs when the "Obmelor ASECard Crypto CSP" provider is registered; without it
			// nothing is removed.
			if (((ICryptoEnvironment)m_Environment).Factories.Providers.ContainsKey("Obmelor ASECard Crypto CSP"))
			{
				m_logger.DebugFormat("Start 'Obmelor ASECard Crypto CSP' containers removing on reader '{0}'...", (object)m_session.Reader.Name);


				//проверим все контейнеры  Obmelor ASECard Crypto CSP - возможно часть из них от удаленных 
				//карт
				ProviderStore pstorage;
				string[] contReaderName;
				IProvider provider = ((ICryptoEnvironment)m_Environment).Factories.Providers["Obmelor ASECard Crypto CSP"];

				try
				{
					pstorage = provider.GetStore(m_session.Reader.Name);

					
					// Of everything the store enumerates, only containers whose names mention this
					// reader are kept.
					contReaderName = Array.FindAll<string>(pstorage.EnumerateContainers((IScope)m_session.Reader), ContainReadername);




					for (int i = 0; i < contReaderName.Length; ++i)
					{
						string spFullName = contReaderName[i];
						m_logger.DebugFormat("Try to remove container '{0}'", (object)spFullName);

						Container c = pstorage.OpenContainer(pstorage.GetContainerInfo(spFullName), FileAccess.ReadWrite, (Authentication)null);
						// A failed delete is logged and the loop goes on with the next container.
						try
						{
							pstorage.DeleteContainer(pstorage.GetContainerInfo(spFullName), new PasswordAuthentication(""));
							m_logger.DebugFormat("Container '{0}' removed!", (object)spFullName);
						}
						catch (Exception ex)
						{
							m_logger.DebugFormat("Could not remove container '{0}'. Exception '{1}' happen!", (object)spFullName, (object)ex.Message);
						}
					}
				}
				catch (Exception ex)
				{
					// Any failure in getting the store or enumerating it is logged and swallowed,
					// so no exception leaves this method.
					m_logger.DebugFormat("Unknown error '{0}'", (object)ex.Message);
				}

			}
		}


		/// <summary>
		/// Response step of the challenge-response sequence. It adds the current SO PIN from
		/// m_FormatParams, UTF-8 encoded and hex formatted, under "password". It then builds a
		/// CLaserResponseGenerator with the exchange list, which already holds that entry, as its
		/// constructor argument, and adds the generated bytes in hex under "response".
		/// </summary>
		void GetResponse(List<INamedData> exchangeData)
		{
			m_logger.Debug("Getting response from card");
			var p = new object[ 1 ]{ (object)exchangeData } ;

			string soPinUTF8 = m_FormatParams["currentSOPIN"].Value;
			byte[] arr = Encoding.UTF8.GetBytes(soPinUTF8);
			exchangeData.Add((INamedData)new CIdentityData("password", (new SoapHexBinary(arr).ToString())));

			byte[] response = ((IGenerateResponse)Activator.CreateInstance(typeof(CLaserResponseGenerator), p)).GetResponse();
			exchangeData.Add(new CIdentityData("response", new SoapHexBinary(response).ToString()));
		}

		/// <summary>
		/// Apply step: finds the "response" entry added by GetResponse, parses it from hex, and
		/// logs in with the challenge-response user type on the session stored by
		/// LoginByAdminPinOr3des.
		/// </summary>
		void JC20_ApplyResponse(List<INamedData> exchangeData)
		{
			m_logger.Debug("AppletFormatLaser::JC20_ApplyResponse(..)");

	
			byte[] response = SoapHexBinary.Parse(exchangeData.Find(new CIdentityFind("response").CheckName).Value()).Value;
			m_pkcsModule.Login(m_currentSession, CKU_CHALL_RESP, response);

		}

		static void NoOperation(IReaderSession r, bool b, string s)
		{
		}


		/// <summary>
		/// Returns the first slot with a token present whose description equals the reader name
		/// exactly and whose token model is "JaCarta Laser". With no match it logs and throws, so a
		/// returned value always has a value.
		/// </summary>
		uint? SearchSlotID(Aladdin.CAPI.PKCS11.Module pkcs11Module, Reader reader)
		{
			uint? result = new uint?();
			m_logger.Debug("Search slot id by reader name");

			// true limits the list to slots with a token present.
			var slotsPresentGemplus = pkcs11Module.GetSlotList(true);

			//смотрим в списке только объект запуска форматирования
			for (uint i = 0; i < slotsPresentGemplus.Length; i++)
			{
				var slotInfo = pkcs11Module.GetSlotInfo(slotsPresentGemplus[i]);
				var tokenInfoGemplus = pkcs11Module.GetTokenInfo(slotsPresentGemplus[i]);
				//pkcs module represent each reader like separate slot
				if (slotInfo.SlotDescription == reader.Name
					&& tokenInfoGemplus.ID.Model == "JaCarta Laser")
				{
					//nomber has found!
					result = slotsPresentGemplus[i];
					break;
				}
			}

			//если слот id не был найден
			if (!result.HasValue)
			{
				m_logger.Error(Localizator.GetString("E_CAN_NOT_FIND_SLOT_ID_BY_READER_NAME"));

				//to rise when troubles in viewing
				throw new Exception(Localizator.GetString("E_CAN_NOT_FIND_SLOT_ID_BY_READER_NAME"));
			}

			m_logger.Debug("Found slot id");
			return result;
		}

		/// <summary>
		/// Logs in as admin on hSession according to the applet's admin key type. If the status
		/// can't be read, the switch runs on whatever JC20AuthStatus holds. If the status is read
		/// and no admin attempts remain, it throws before any login is tried.
		/// </summary>
		void LoginByAdminPinOr3des(uint slotsId, uint hSession, Aladdin.CAPI.PKCS11.Module pkcs11Module, string strAdminPin)
		{
			m_logger.Debug("AppletFormatLaser::LoginByAdminPinOr3des(..)");
			CAuthStatus JC20AuthStatus = new CAuthStatus();

			if (!JC20_GetAuthStatus(slotsId, pkcs11Module, JC20AuthStatus))
				m_logger.Debug("Failed to read applet authentication parameters - assume it's not personalized");
			else
			{
				string msg = string.Format("Admin key type: {0}, trys left: {1}", (int)(JC20AuthStatus.AdminKeyType), JC20AuthStatus.AdminAttemptsRemaining);
				m_logger.Debug(msg);
				if (0 == JC20AuthStatus.AdminAttemptsRemaining)
					throw new Exception(Localizator.GetString("E_SO_PIN_LOCKED_FORMAT_IMPOSSIBLE"));
			}

			// A 3DES key throws a PKCS11Exception with CKR_USER_PIN_NOT_INITIALIZED instead of
			// logging in. A PIN key throws on an empty admin PIN and otherwise does an SO login.
			// Challenge-response runs the sequence, and any other type throws.
			switch (JC20AuthStatus.AdminKeyType)
			{
				case TLaserKOType.Laser3DESKO:
					throw new PKCS11Exception(CKR_USER_PIN_NOT_INITIALIZED);

				case TLaserKOType.LaserPINKO:
				{
					if (strAdminPin == "")
					{
						throw new Exception(Localizator.GetString("E_APPLET_PREVIOUSLY_INITIALIZED"));
					}

					pkcs11Module.Login(hSession, CKU_SO,	strAdminPin);
				}
				break;

				case TLaserKOType.LaserPINChallengeResponseKO:
				{
					// 0x2101 is the Laser applet id that CAppLaser also passes to its APDU
					// services.
					IAuthProtocol[] protocols = (new CLaserAuth(m_SCard, 0x2101)).GetAuthenticators();

					// Every protocol whose sequence type is IChallengeResponseSequence is run. The
					// fields are set before its steps are registered because JC20_ApplyResponse
					// reads them during RunSequence.
					for (int i = 0; i < protocols.GetLength(0); i++)
						if (protocols[i].SequenceType() == typeof(IChallengeResponseSequence))
						{
							m_logger.Debug("Starting challenge/response sequence");
							m_currentSlotId = slotsId;
							m_currentSession = hSession;
							m_pkcsModule = pkcs11Module;
							((IChallengeResponseSequence)protocols[i]).CollectChallenge(JC20_GetChallenge);
							((IChallengeResponseSequence)protocols[i]).ReceiveResponseUI(GetResponse);
							((IChallengeResponseSequence)protocols[i]).ApplyResponse(JC20_ApplyResponse);
							protocols[i].RunSequence();
						}

				}
				break;

				default:
					throw new Exception(Localizator.GetString("E_UNEXPECTED_AUTH_ERROR"));
			}
		}
		#endregion

		#region Construtors
		/// <summary>
		/// Working constructor: keeps the card sender, reader session and environment for
		/// formatting, login and container cleanup.
		/// </summary>
		public AppletFormatLaser(CardSenderHolder scard, IReaderSession session, IEnvironment environment)
		{
			m_session = session;
			m_SCard = scard;
			m_Environment = environment;

			m_logger = LogManager.GetLogger("ServicesLogging");
		}

		/// <summary>
		/// Конструктор некоректен - используется только для определения типа сервиса
		/// и получения описания
		/// </summary>
		public AppletFormatLaser()
		{
			m_logger = LogManager.GetLogger("ServicesLogging");
		}
		#endregion

		#region IAppletFormat Members
		/// <summary>
		/// Starts formatting on a new thread and returns it already started, so the caller can join
		/// it to wait. FormatFunctor gets the caller's current UI culture along with the
		/// parameters.
		/// </summary>
		public virtual System.Threading.Thread ExecuteAsync(FormatParams formatParams, ProgressCallback formatStatus)
		{
			m_logger.Info("ExecuteAsync");

		    var t = new Thread(new FormatFunctor(this, formatParams, formatStatus, m_session, System.Threading.Thread.CurrentThread.CurrentUICulture).DoFormat);
			t.Start();
			return t;
		}
		#endregion

		#region IAppletServiceDescription Members
		public virtual IAppletServiceDescription Description
		{
			get
			{
				// The service is its own description.
				return this;
			}
		}

		public virtual void Select()
		{
			m_logger.Info("Select");

			// Always throws.
			throw new Exception(Localizator.GetString("E_NOT_IMPLEMENTED_METHOD"));
		}

		public virtual String DisplayName(CultureInfo culture)
		{
			return "init applet";
		}

		public virtual Type ServiceType
		{
			get
			{
				return typeof(IAppletFormat);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// True when the PKCS#11 token in this reader's Laser slot has the initialized flag set.
		/// Each call creates a new JcModule and finds the slot by reader name.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)] public virtual bool IsFormatted()
		{
			m_logger.Info("IsFormatted");
			Reader reader = (Reader)m_session.Reader;
			JcModule laserModule = new JcModule();
			TokenInfo tockInfo = (TokenInfo)laserModule.GetTokenInfo(laserModule.FindModelSlot(reader.Name, JcAppletEnum.modelLaser));

			if ((tockInfo.Flags & (uint)TokenInfoFlags.FLAG_CKF_TOKEN_INITIALIZED) == (uint)TokenInfoFlags.FLAG_CKF_TOKEN_INITIALIZED)
				return true;
			return false;
		}
		#endregion
	}
	#endregion
}
