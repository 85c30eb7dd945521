/*
 * PKCS#11 authentication for the Laser applet that adds a challenge-response protocol to the base
 * authenticators. SelectAuthObject sends an admin credential to that protocol when the card's
 * personalization marks the admin as challenge-response, and to the base class otherwise. Both
 * unblock methods act only when the user PIN is locked. They reset authentication, select the
 * admin credential and authenticate by PIN or by the challenge-response sequence. Then they
 * unblock the user PIN on the Laser slot and reset again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.ApduServices;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Aladdin.CAPI.PKCS11;
namespace Aladdin.CAPI.SCard.Laser
{
	class CLaserPkcs11Auth : JcPkcs11Auth
	{
		/// <summary>
		/// Built by the session constructor with this object as its session service.
		/// </summary>
		private LaserPkcs11ChallResp m_ChallRespProtocol;

		#region Constructors
		public CLaserPkcs11Auth(ReaderSession session)
			: base(session, JcAppletEnum.modelLaser)
		{
			m_ChallRespProtocol = new LaserPkcs11ChallResp(session, this);
		}

		public CLaserPkcs11Auth()
			: base(JcAppletEnum.modelLaser)
		{
		}
		#endregion

		#region Public interface
		//Public interface
		public override string DisplayName(CultureInfo culture)
		{
			m_log.Debug("DisplayName");
			return "Laser PKCS11 authentication service";
		}

		public override void UnblockUserByPin(String adminPin)
		{
			uint slot;
			JcModule jcModule = m_Module as JcModule;
			slot = jcModule.FindModelSlot(this.m_ReaderSession.Reader.Name, JcAppletEnum.modelLaser);
			TokenInfo tokenInfo = m_Module.GetTokenInfo(slot);
			if (tokenInfo.UserPinLocked)
			{
				AuthReset();											// reset all authentication parameters
				// SelectAuthObject is this class's override, so the admin PIN goes to the
				// challenge-response protocol when AdminChallResp is true.
				SelectAuthObject(TAuthType.Admin, new PasswordAuthentication(adminPin));	// default PIN to unblock user PIN
				Authenticate();											// authenticate using PIN
				jcModule.Laser.UnblockUserPin(slot);						// unblock user PIN
				AuthReset();											// reset all authentication parameters
			}
		}

		public override void UnblockUserByChallResp(String adminPin)
		{
			uint slot;
			JcModule jcModule = m_Module as JcModule;
			
            slot = jcModule.FindModelSlot(this.m_ReaderSession.Reader.Name, JcAppletEnum.modelLaser);
			TokenInfo info = m_Module.GetTokenInfo(slot);
			if (info.UserPinLocked)
			{
				IChallengeResponseSequence ChallRespProto = null;		// A/R protocol buffer
				AuthReset();											// reset all authentication parameters
				SelectAuthObject(TAuthType.Admin, new PasswordAuthentication(adminPin));	// admin PIN to unblock user PIN
				IAuthProtocol[] protocols = GetAuthenticators();

				// The last matching protocol is kept. With none, the method throws
				// ObjectNotFoundException before unblocking.
				for (int i = 0; i < protocols.Length; i++)
					if (protocols[i].SequenceType() == typeof(IChallengeResponseSequence))
						ChallRespProto = (IChallengeResponseSequence)protocols[i];
				if (null == ChallRespProto) throw new ObjectNotFoundException();

				ChallRespProto.RunSequence();							// ask for admin auth
				jcModule.Laser.UnblockUserPin(slot);						// unblock user PIN
				AuthReset();											// reset all authentication parameters
			}
		}

		/// <summary>
		/// Base authenticators come first and the challenge-response protocol last.
		/// </summary>
		public override IAuthProtocol[] GetAuthenticators()
		{
			List<IAuthProtocol> listAuth = new List<IAuthProtocol>(base.GetAuthenticators());
			listAuth.Add(m_ChallRespProtocol);

			return listAuth.ToArray();
		}

		public override void SelectAuthObject(TAuthType authType, Authentication authObj)
		{
			if (authType == TAuthType.Admin && this.AdminChallResp() == true)
			{
				m_ChallRespProtocol.SetAuthenticator(TAuthType.Admin, authObj);
			}
			else
			{
				base.SelectAuthObject(authType, authObj);
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Asks the card on each call: finds the Laser slot for this reader and reads its
		/// personalization info. Returns true only when AdminIsChalResp is 1.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool AdminChallResp()
		{
			JcModule jcModule = (JcModule)m_Module;
			uint nSlot = jcModule.FindModelSlot(this.m_ReaderSession.Reader.Name, JcAppletEnum.modelLaser);
			JC_PKI_PERSONALIZATION_INFO persInfo = jcModule.Laser.GetComplexity(nSlot);

			return persInfo.AdminIsChalResp == 1;
		}
		#endregion
	}
}
