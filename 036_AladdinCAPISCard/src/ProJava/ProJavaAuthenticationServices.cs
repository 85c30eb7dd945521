/*
 * Implements the ProJava PIN and challenge-response authentication sequences as chains of
 * replaceable steps that share a list of named data. The PIN sequence receives a password through
 * the authentication object's callback and keeps it. The challenge-response sequence has its own
 * default apply step. That step takes the hex "response" entry left by an earlier step, places it
 * in a fixed command and sends it to the card. A status other than 90 00 raises CLibApduException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Aladdin.CAPI.SCard.Pro;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.PKCS11;
using System.Security.Cryptography;
using log4net;

namespace Aladdin.CAPI.SCard.ProJava
{
	using Pro;
	internal partial class CProJavaPinProtocol : IPinSequence
	{
		private log4net.ILog _log;

		private AuthSequenceStep m_stepReceivePin;
		private AuthSequenceStep m_stepApplyPin;
		private CardSenderHolder m_SCard;
		private Authentication m_authObj;
		private TAuthType m_authType;
		private Predicate<INamedData> m_findPinPredicate;
		private DateTime m_last_auth_time;
		private String m_password = null;

		public virtual void ApplyPin(AuthSequenceStep step)
		{
			_log.Debug("ApplyPin");
			m_stepApplyPin = step;
		}

		private void ApplyPin(List<INamedData> exchangeData)
		{
			_log.Debug("ApplyPin");
		}

		private void ReceivePin(List<INamedData> exchangeData)
		{
			_log.Debug("ReceivePin");
			// SetAuthenticator must first supply a PasswordAuthentication; the callback result is
			// stored as the "PIN" entry and returned later by Pin.
			String password = (m_authObj as PasswordAuthentication).PasswordCallback(null, new PasswordFunction(InterceptPin)) as String;

			exchangeData.Add(new CIdentityData("PIN", password));
			m_password = password;
		}

		public TAuthType LoginAuthType
		{
			get 
			{
				_log.Debug("LoginAuthType");
				return m_authType; 
			}
		}
		public DateTime LastAuthTime
		{
			get { return m_last_auth_time; }
		}

		public String Pin
		{
			get { return m_password; }
		}

		public CProJavaPinProtocol(CardSenderHolder scard)
		{
			m_SCard = scard;
			_log = LogManager.GetLogger("ServicesLogging");
			m_authType = TAuthType.User;
			m_stepReceivePin = new AuthSequenceStep(ReceivePin);
			m_stepApplyPin = new AuthSequenceStep(ApplyPin);
			m_findPinPredicate = new CIdentityFind("PIN").CheckName;
		}

		/// <summary>
		/// The receive step fills exchangeData before the apply step reads it. LastAuthTime changes
		/// only if both steps return.
		/// </summary>
		public virtual void RunSequence()
		{
			_log.Debug("RunSequence");
			List<INamedData> exchangeData = new List<INamedData>();

			_log.Info("Execute pin receive step");

			// init pin
			m_stepReceivePin(exchangeData);

			_log.Info("Execute pin apply step");

			// verify pin
			m_stepApplyPin(exchangeData);

			DateTime timeNow = DateTime.Now;
			m_last_auth_time = timeNow;
		}

		public virtual Type SequenceType()
		{
			_log.Debug("SequenceType");
			return typeof(IPinSequence);
		}

		public virtual void ReceivePinUI(AuthSequenceStep step)
		{
			_log.Debug("ReceivePinUI");
			m_stepReceivePin = step;
		}

		public void SetAuthenticator(TAuthType authType, Authentication authObj)
		{
			_log.Debug("SetAuthenticator");
			m_authType = authType;
			m_authObj = authObj;
		}
	}

	internal partial class CProJavaChRespProtocol : IChallengeResponseSequence
	{
		private log4net.ILog _log;

		private CardSenderHolder m_SCard;
		private AuthSequenceStep m_collectChallenge;
		private AuthSequenceStep m_collectResponse;
		private AuthSequenceStep m_applyResponse;
		private Authentication m_authObj;
		private Int32 m_keyID;

		private DateTime m_last_auth_time;

		public virtual void ApplyResponse(AuthSequenceStep step)
		{
			_log.Debug("ApplyResponse");
			m_applyResponse = step;
		}

		/// <summary>
		/// Relies on an earlier step having added an entry named "response" that holds a hex
		/// string.
		/// </summary>
		private void ApplyResponse(List<INamedData> exchangeData)
		{
			_log.Debug("ApplyResponse");

			Byte[] cmd, resp;
			byte sw1;
			UInt16 errorCode;

			Predicate<INamedData> findResponse = new CIdentityFind("response").CheckName;
			// SoapHexBinary parses the hex text into bytes; for example, "0102030405060708"
			// becomes eight bytes.
			Byte[] response = System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(exchangeData.Find(findResponse).Value()).Value;

			// 15 bytes: a four-byte header, then 0x0A as the length of the ten data bytes that
			// follow. The data is 0x10, 0x08 and eight zero bytes at offsets 7 to 14, which
			// receive the response.
			cmd = new Byte[15] { 0x80, 0x11, 0x00, 0x21, 0x0A, 0x10, 0x08, 
							0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

			// set response bytes from external
			response.CopyTo(cmd, 7);

			// The first two bytes of the returned array are read as the status bytes sw1 and sw2.
			resp = m_SCard.SendCommand(cmd, 0x7F7B);
			sw1 = resp[0];

			// Only 90 00 counts as success. Otherwise the code is sw1*256+sw2; for example, 6A 82
			// gives 0x6A82, which goes into the exception with the localized E_CHALL_RESP text.
			if ((sw1 != 0x90) || (resp[1] != 0x00))
			{
				errorCode = ((UInt16)(resp[1] + (sw1 * 0x100)));
				throw new CLibApduException(Aladdin.CAPI.SCard.Pro.Localizator.GetString("E_CHALL_RESP"), (uint)errorCode);
			}
		}

		private object InterceptPin(string password)
		{
			_log.Debug("InterceptPin");
			return password;
		}

		public DateTime LastAuthTime
		{
			get { return m_last_auth_time; }
		}

        public CProJavaChRespProtocol(CardSenderHolder scard)
        {
            m_SCard = scard;
            _log = LogManager.GetLogger("ServicesLogging");
            m_collectChallenge = new AuthSequenceStep(ReceiveChallenge);
            m_collectResponse = new AuthSequenceStep(ReceiveResponse);
            m_applyResponse = new AuthSequenceStep(ApplyResponse);
            // Key id 3 here; the Pro protocol uses 0.
            m_keyID = 3;
        }

		public virtual void RunSequence()
		{
			_log.Debug("RunSequence");
			List<INamedData> exchangeData = new List<INamedData>();
			_log.Info("Receive challenge");
			// receive challenge
			m_collectChallenge(exchangeData);
			_log.Info("Collect response");
			// collect response (ui)
			m_collectResponse(exchangeData);
			_log.Info("Apply response");
			// apply response (card content)
			m_applyResponse(exchangeData);

			DateTime timeNow = DateTime.Now;
			m_last_auth_time = timeNow;
		}

		public virtual Type SequenceType()
		{
			_log.Debug("SequenceType");
			return typeof(IChallengeResponseSequence);
		}

		public virtual void CollectChallenge(AuthSequenceStep step)
		{
			_log.Debug("CollectChallenge");
			m_collectChallenge = step;
		}

		public virtual void ReceiveResponseUI(AuthSequenceStep step)
		{
			_log.Debug("ReceiveResponseUI");
			m_collectResponse = step;
		}

		/// <summary>
		/// authType is ignored; only the authentication object is stored.
		/// </summary>
		public void SetAuthenticator(TAuthType authType, Authentication authObj)
		{
			_log.Info("SetAuthenticator");
			m_authObj = authObj;
		}
	}
}
