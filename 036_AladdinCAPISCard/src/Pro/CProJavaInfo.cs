/*
 * Describes a ProJava applet on a card by keeping a reference to a related applet and logging to
 * ServicesLogging; IsChallRespInit is fixed at true.
 */
using System;
using Aladdin.CAPI.SCard.Pro;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.ApduServices;
using log4net;

namespace Aladdin.CAPI.SCard.Pro
{
	using System.Security.Cryptography;
	internal class CProJavaInfo : CAppletInfo
	{
		private IApplet m_relatedApplet;

		public CProJavaInfo(IApplet relatedApplet, CardSenderHolder scard, UInt16 appletId)
			: base(scard, appletId)
		{
			m_relatedApplet = relatedApplet;
			m_Logger = LogManager.GetLogger("ServicesLogging");
		}

		public CProJavaInfo()
		{
			m_Logger = LogManager.GetLogger("ServicesLogging");
		}

		public override bool IsChallRespInit
		{
			get 
			{
				return true;
			}
		}
	}
}
