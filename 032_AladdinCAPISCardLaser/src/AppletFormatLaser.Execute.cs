using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.Laser
{
	partial class AppletFormatLaser
	{
		/// <summary>
		/// Containers of the reader are removed, the admin logs in by PIN or challenge-response,
		/// then the token is initialized with the label, the SO PIN changed and, if asked, the user
		/// PIN set. The applet's personalization call (the PIN policies of CFormatParamsLaser) is
		/// not bound in the sources, so those parameters are not applied. The result goes only to
		/// formatStatus.
		/// </summary>
		public virtual void Execute(FormatParams formatParams, ProgressCallback formatStatus)
		{
			m_logger.Info("Execute");
			m_FormatParams = formatParams;
			string currentSOPIN = formatParams["currentSOPIN"].Value;
			string soPIN = formatParams["soPIN"].Value;
			ProgressCallback status = new ProgressCallback(NoOperation);
			status += formatStatus;
			uint? slot = null;
			JcModule module = null;
			try
			{
				module = new JcModule();
				RemoveObmelorContainers();
				slot = SearchSlotID(module, (Reader)m_session.Reader);
				module.CloseAllSessions(slot.Value);

				uint hSession = module.OpenSession(slot.Value, CKF.SERIAL_SESSION | CKF.RW_SESSION);
				LoginByAdminPinOr3des(slot.Value, hSession, module, currentSOPIN);
				module.CloseAllSessions(slot.Value);

				module.InitToken(slot.Value, currentSOPIN, formatParams["label"].Value);

				hSession = module.OpenSession(slot.Value, CKF.SERIAL_SESSION | CKF.RW_SESSION);
				module.Login(hSession, CKU_SO, currentSOPIN);
				module.SetPIN(hSession, currentSOPIN, soPIN);
				module.Logout(hSession);

				if (formatParams["initUserPIN"].ValueAsBoolean)
				{
					module.Login(hSession, CKU_SO, soPIN);
					module.InitPIN(hSession, formatParams["userPIN"].Value);
					module.Logout(hSession);
				}
				status(m_session, true, String.Empty);
			}
			catch (Exception ex)
			{
				string message = String.Format(Aladdin.CAPI.SCard.Localization.CommonMessage.E_INIT_APPLET, ex.Message);
				m_logger.Error(message);
				status(m_session, false, message);
			}
			finally
			{
				if (slot.HasValue) module.CloseAllSessions(slot.Value);
				if (module != null) module.Dispose();
			}
		}

		/// <summary>
		/// Key types and tries left of the admin and the user from the applet's personalization
		/// and PIN counters; false when the applet is not personalized or they cannot be read.
		/// </summary>
		bool JC20_GetAuthStatus(uint slotId, Aladdin.CAPI.PKCS11.Module pkcs11Module, CAuthStatus authStatus)
		{
			try
			{
				JcModule module = (JcModule)pkcs11Module;
				JC_PKI_PERSONALIZATION_INFO persInfo = module.Laser.GetComplexity(slotId);
				if (persInfo.IsPersonalized == 0) return false;

				JC_PKI_PIN_INFO pinInfo = module.Laser.GetPinCounters(slotId);
				authStatus.AdminKeyType = (persInfo.AdminIsChalResp == 1) ? TLaserKOType.LaserPINChallengeResponseKO : TLaserKOType.LaserPINKO;
				authStatus.AdminAttemptsRemaining = pinInfo.AdminPinRemains;
				authStatus.UserKeyType = TLaserKOType.LaserPINKO;
				authStatus.UserAttemptsRemaining = pinInfo.UserPinRemains;
				authStatus.UserBiometricStuff = pinInfo.UserBioPinRemains;
				return true;
			}
			catch (Exception ex)
			{
				m_logger.Debug("JC20_GetAuthStatus", ex);
				return false;
			}
		}

		// Вызов апплета через модуль PKCS#11 (JC_PKI_GetChallenge)
		void JC20_GetChallenge(List<INamedData> exchangeData)
		{
			m_logger.Debug("AppletFormatLaser::JC20_GetChallenge(..)");
			byte[] challenge = ((JcModule)m_pkcsModule).Laser.GetChallenge(m_currentSlotId);
			exchangeData.Add(new CIdentityData("challenge", new SoapHexBinary(challenge).ToString()));
			exchangeData.Add(new CIdentityData("responseTypeName", typeof(CLaserResponseGenerator).AssemblyQualifiedName));
		}
	}
}
