/*
 * Applet info for the Laser applet, built on the APDU info base class. It reports no biometric
 * data and reads the challenge-response flag from the PKCS#11 personalization info, not by APDU.
 * The JaCarta 3 subclass changes only how total memory is read.
 */
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;
using System.Runtime.InteropServices;
using log4net;
namespace Aladdin.CAPI.SCard.Laser
{
	class LaserApduInfo : CAppletInfo
	{
		IApplet m_relatedApplet;
		private string m_ReaderName;

		public LaserApduInfo(IApplet relatedApplet, CardSenderHolder scard, ushort appletId)
			: base(scard, appletId)
		{
			m_relatedApplet = relatedApplet;
			m_ReaderName = ((ReaderSession)scard).Reader.Name;
			m_Logger = LogManager.GetLogger("ServicesLogging");
		}

		public LaserApduInfo()
		{
			m_Logger = LogManager.GetLogger("ServicesLogging");
		}

		/// <summary>
		/// null: no biometric retry data is reported for this applet.
		/// </summary>
		public override uint? UserBioTrysMax()
		{
			return null;
		}

		public override uint? UserBioTrysCurrent()
		{
			return null;
		}

		public override bool? UserBioIsLocked()
		{
			return null;
		}

		public override bool IsChallRespInit
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Creates a new JcModule on each read and finds the slot by the reader name kept
				// by the first constructor.
				JcModule jcModule = new JcModule();
				uint nSlot = jcModule.FindModelSlot(m_ReaderName, JcAppletEnum.modelLaser);
				JC_PKI_PERSONALIZATION_INFO persInfo = jcModule.Laser.GetComplexity(nSlot);

				return persInfo.AdminIsChalResp == 1;
			}
		}
	}

	class LaserApduInfo_JC3 : LaserApduInfo
	{
		public LaserApduInfo_JC3(IApplet relatedApplet, CardSenderHolder scard, ushort appletId)
			: base(relatedApplet, scard, appletId)
		{
		}

        /// <summary>
        /// Total memory is read by the base class's JaCarta 3 routine.
        /// </summary>
        public override uint memoryTotal()
        {
			return base.memoryTotal_JC3();
        }
	}
}
