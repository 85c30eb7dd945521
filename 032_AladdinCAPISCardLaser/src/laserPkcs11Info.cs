/*
 * PKCS#11 info service for the Laser applet. Until ReadAppletInfo runs, the personalization and
 * PIN-counter structures are read from the card on every call. After it runs, every getter answers
 * from the cache. Retry counts used so far are derived as the maximum minus what remains.
 */
using System;
using System.Globalization;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PKCS11;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using Microsoft.Win32;
using log4net;
using Aladdin.CAPI.PKCS11;
namespace Aladdin.CAPI.SCard.Laser
{
	class LaserPkcs11Info : JcPkcs11InfoService
	{
		private IApplet m_RelatedApplet;
		private CardSenderHolder m_Sender;
		ushort m_AppletId;
		/// <summary>
		/// Cached by ReadAppletInfo; while null, each getter reads the card.
		/// </summary>
		JC_PKI_PERSONALIZATION_INFO? m_persInfo = null;
		JC_PKI_PIN_INFO? m_pinInfo = null;

        JC_PKI_PERSONALIZATION_INFO GetComplexity()
        {
            if (m_persInfo.HasValue)
                return m_persInfo.Value;
            return Pkcs11Module.Laser.GetComplexity(Slot);
        }
        
        JC_PKI_PIN_INFO GetPinInfo()
        {
            if (m_pinInfo.HasValue)
                return m_pinInfo.Value;
            return Pkcs11Module.Laser.GetPinCounters(Slot);
        }

        public LaserPkcs11Info(string readerName, uint slot)
            : base(readerName, JcAppletEnum.modelLaser, slot)
		{
		}

		public LaserPkcs11Info()
		{
		}


        public override void ReadAppletInfo()
        {
            base.ReadAppletInfo();

            // Clearing first makes GetComplexity and GetPinInfo go to the card instead of
            // returning the old values.
            m_persInfo = null;
            m_persInfo = GetComplexity();
            m_pinInfo = null;
            m_pinInfo = GetPinInfo();
        }

        public override uint? AdminPINTrysMax()
		{
			JC_PKI_PERSONALIZATION_INFO persInfo = GetComplexity();
			return (uint)persInfo.AdminMaxAttempts;
		}

		public override uint? AdminPINTrysCurrent()
		{
			JC_PKI_PERSONALIZATION_INFO persInfo = GetComplexity();
			JC_PKI_PIN_INFO pinInfo = GetPinInfo();
			// Example: 10 allowed and 7 remaining give 3 used.
			return (uint)persInfo.AdminMaxAttempts - (uint)pinInfo.AdminPinRemains;
		}

		public override String DisplayName(CultureInfo culture)
		{
			return "Laser info service";
		}

		public override uint? UserPINTrysMax()
		{
			JC_PKI_PERSONALIZATION_INFO persInfo = GetComplexity();
			return (uint)persInfo.UserMaxAttempts;

		}

		public override uint? UserPINTrysCurrent()
		{
			JC_PKI_PERSONALIZATION_INFO persInfo = GetComplexity();
			JC_PKI_PIN_INFO pinInfo = GetPinInfo();
			return (uint)persInfo.UserMaxAttempts - (uint)pinInfo.UserPinRemains;
		}

		public override bool IsChallRespInit
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				JC_PKI_PERSONALIZATION_INFO persInfo = GetComplexity();
				return persInfo.AdminIsChalResp == 1;
			}
		}

		public override bool? isEnforcedPinChange()
		{
			JC_PKI_PERSONALIZATION_INFO persInfo = GetComplexity();
			
			// True only when the flag is exactly 1.
			return (bool)(persInfo.UserMustChangeAfterFirstUse == (uint)1);
		}
	}


    class LaserPkcs11Info_JC3 : LaserPkcs11Info
    {

        public LaserPkcs11Info_JC3(string readerName, uint slot)
            : base(readerName, slot)
		{
		}

        /// <summary>
        /// On JaCarta 3, total memory is read through memoryTotalEx.
        /// </summary>
        public override uint memoryTotal()
        {
            return memoryTotalEx();
        }
    }
}
