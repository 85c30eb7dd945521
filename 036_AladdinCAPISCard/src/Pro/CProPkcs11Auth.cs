/*
 * Sets up PKCS#11 authentication for Pro-family applets and attaches a challenge-response sequence
 * that the applet id selects. Two nested wrappers subclass the ProJava and Pro challenge-response
 * protocols. Each one runs a pre callback before the base sequence and a post callback after it.
 * The pre callback rebuilds the PIN policy for the current reader, and the post callback records
 * that the challenge passed.
 */
using System;
using System.Globalization;

using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;
using log4net;

namespace Aladdin.CAPI.SCard.Pro
{
	using System.Security.Cryptography;
	using ProJava;
	using Pro;
	
	public class CProPkcs11Auth : CPkcs11Auth
	{
		private class ProJavaChRespWithCallbacks : CProJavaChRespProtocol
		{
			private Action _preAuthCallback;
			private Action _postAuthCallback;

			public ProJavaChRespWithCallbacks(CardSenderHolder scard, Action preAuth, Action postAuth)
				: base(scard)
			{
				_preAuthCallback = preAuth;
				_postAuthCallback = postAuth;
			}

			/// <summary>
			/// The post callback runs only if base.RunSequence returns normally, so an exception
			/// from any step leaves m_IsChallengePassed false.
			/// </summary>
			public override void RunSequence()
			{
				_preAuthCallback();
				base.RunSequence();
				_postAuthCallback();
			}
		}

		private class ProChRespWithCallbacks : CProChRespProtocol
		{
			private Action _preAuthCallback;
			private Action _postAuthCallback;

			public ProChRespWithCallbacks(CardSenderHolder scard, Action preAuth, Action postAuth)
				: base(scard)
			{
				_preAuthCallback = preAuth;
				_postAuthCallback = postAuth;
			}

			public override void RunSequence()
			{
				_preAuthCallback();
				base.RunSequence();
				_postAuthCallback();
			}
		}

		private UInt16							m_AppletId;
		private CardSenderHolder				m_SCard;
		private IChallengeResponseSequence 		m_challengeProtocol;
		private bool							m_IsChallengePassed;

		private EtPinPolicySupport				m_pinPolicy;

		/// <summary>
		/// Replaces the module-only policy from the constructor with one bound to the reader name,
		/// just before the card exchange starts.
		/// </summary>
		private void PreChRespCallback()
		{
			m_pinPolicy = new EtPinPolicySupport(m_Module, m_SCard.Reader.Name);
		}

		private void PostChRespCallback()
		{
			m_IsChallengePassed = true;
		}

		public CProPkcs11Auth(Module pkcsModule, UInt16 appletId, ReaderSession readerSession, CardSenderHolder card)
			: base(pkcsModule, readerSession)
		{
			m_AppletId = appletId;
			m_SCard = card;
			m_IsChallengePassed = false;
			// 0x2001 selects the ProJava wrapper and 0x1002 the Pro wrapper; any other id leaves
			// m_challengeProtocol null.
			if (appletId == 0x2001)
				m_challengeProtocol = new ProJavaChRespWithCallbacks(m_SCard, PreChRespCallback, PostChRespCallback);
			else
				if (appletId == 0x1002)
					m_challengeProtocol = new ProChRespWithCallbacks(m_SCard, PreChRespCallback, PostChRespCallback);
			// This policy is built from the module alone; PreChRespCallback later swaps it for a
			// reader-specific one.
			m_pinPolicy = new EtPinPolicySupport(pkcsModule);
		}

		public override String DisplayName(System.Globalization.CultureInfo culture)
		{
			return "Pro PKCS11 authentication";
		}
	}
}
