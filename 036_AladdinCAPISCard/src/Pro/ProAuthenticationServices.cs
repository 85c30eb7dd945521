/*
 * Implements the Pro PIN and challenge-response authentication sequences as chains of replaceable
 * steps that share a list of named data. The PIN sequence runs two steps: it receives the PIN and
 * then applies it. The challenge-response sequence runs three: it collects a challenge, collects a
 * response and applies the response. Callers can swap any step through the public setters before
 * calling RunSequence. The time of the last complete run is recorded.
 */
using System;
using System.Collections.Generic;
using Aladdin.CAPI.SCard.Pro;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.PKCS11;
using System.Security.Cryptography;
using log4net;

namespace Aladdin.CAPI.SCard.Pro
{
	internal partial class CProPinProtocol : IPinSequence
	{
		private log4net.ILog _log;

		private AuthSequenceStep m_stepReceivePin;
		private AuthSequenceStep m_stepApplyPin;
		private CardSenderHolder m_SCard;
		private Authentication m_authObj;
		private TAuthType m_authType;
		/// <summary>
		/// Matches exchange entries named "PIN", the name ReceivePin stores the password under.
		/// </summary>
		private Predicate<INamedData> m_findPinPredicate;
		private DateTime m_last_auth_time;
		private String m_password = null;

		public virtual void ApplyPin(AuthSequenceStep step)
		{
			_log.Debug("ApplyPin");
			m_stepApplyPin = step;
		}

		/// <summary>
		/// The default apply step only logs, so the card sees no command unless a step is supplied
		/// through ApplyPin(AuthSequenceStep).
		/// </summary>
		private void ApplyPin(List<INamedData> exchangeData)
		{
			_log.Debug("ApplyPin");
		}

		/// <summary>
		/// Requires that SetAuthenticator has received a PasswordAuthentication. Its
		/// PasswordCallback result is cast to string, added to exchangeData as "PIN" for the apply
		/// step, and kept for the Pin property.
		/// </summary>
		private void ReceivePin(List<INamedData> exchangeData)
		{
			_log.Debug("ReceivePin");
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
			get { return m_password;  }
		}
		
		public CProPinProtocol(CardSenderHolder scard)
		{
			m_SCard = scard;
			_log = LogManager.GetLogger("ServicesLogging");
			m_authType = TAuthType.User;
			m_stepReceivePin = new AuthSequenceStep(ReceivePin);
			m_stepApplyPin = new AuthSequenceStep(ApplyPin);
			m_findPinPredicate = new CIdentityFind("PIN").CheckName;
		}

		/// <summary>
		/// The steps run in a fixed order on one fresh list, so the apply step sees what the
		/// receive step added. If either step throws, LastAuthTime keeps its earlier value.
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

			// DateTime.Now is local time.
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
	};

	internal partial class CProChRespProtocol : IChallengeResponseSequence
	{
		private log4net.ILog _log;

		private CardSenderHolder m_SCard;
		private AuthSequenceStep m_collectChallenge;
		private AuthSequenceStep m_collectResponse;
		private AuthSequenceStep m_applyResponse;
		private Authentication m_authObj;
		/// <summary>
		/// Key id 0 here; the ProJava protocol uses 3.
		/// </summary>
		private Int32 m_keyID;

		private DateTime m_last_auth_time;

		public virtual void ApplyResponse(AuthSequenceStep step)
		{
			_log.Debug("ApplyResponse");
			m_applyResponse = step;
			
		}

        /// <summary>
        /// Returns the entered password unchanged, so the password callback yields the string
        /// itself.
        /// </summary>
        private object InterceptPin(string password)
        {
            _log.Debug("InterceptPin");
            return password;
        }


		public DateTime LastAuthTime
		{
			get { return m_last_auth_time; }
		}

        public CProChRespProtocol(CardSenderHolder scard)
        {
            m_SCard = scard;
            _log = LogManager.GetLogger("ServicesLogging");
            m_collectChallenge = new AuthSequenceStep(ReceiveChallenge);
            m_collectResponse = new AuthSequenceStep(ReceiveResponse);
            m_applyResponse = new AuthSequenceStep(ApplyResponse);
            m_keyID = 0;
        }

		/// <summary>
		/// Each step reads what the earlier steps put into exchangeData. The timestamp is set only
		/// after all three steps return.
		/// </summary>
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
	};
}
