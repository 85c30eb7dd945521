/*
 * Runs a two-step PIN sequence over a fresh list of named values. The receive step asks the stored
 * PasswordAuthentication for the PIN and adds it under "PIN", then the apply step runs.
 * ReceivePinUI and ApplyPin(step) can replace either step. SetAuthenticator has to be called
 * first, since the default receive step reads the stored authentication object.
 */
using System;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI;
using log4net;


namespace Aladdin.CAPI.SCard.Laser
{
	partial class CLaserPinProtocol : IPinSequence
	{
        private log4net.ILog _log;

		AuthSequenceStep m_stepReceivePin;
		AuthSequenceStep m_stepApplyPin;
		CardSenderHolder m_SCard;
		Authentication m_authObj;
		TAuthType m_authType;

		Predicate<INamedData> m_findPinPredicate;		

		// Перехех кода
		public virtual void ApplyPin(AuthSequenceStep step)
		{
            _log.Debug(@"ApplyPin");

			m_stepApplyPin = step;
		}

		private void ApplyPin(System.Collections.Generic.List<INamedData> exchangeData)
		{
            // The default apply step only logs; it sends nothing to the card.
            _log.Debug(@"ApplyPin");
		}

		private void ReceivePin(System.Collections.Generic.List<INamedData> exchangeData)
		{
            _log.Debug(@"ReceivePin");
			// Вернем пользовательский ПИН-код
			string strPin = (m_authObj as PasswordAuthentication).PasswordCallback(null, new PasswordFunction(InterceptPin)) as String;
			exchangeData.Add(new CIdentityData("PIN", strPin));
		}

		// ctors
		public CLaserPinProtocol(CardSenderHolder scard)
		{
            _log = log4net.LogManager.GetLogger(@"ServicesLogging");

			m_SCard = scard;
			m_stepReceivePin = new AuthSequenceStep(ReceivePin);
			// The private overload taking the list is the default; the public ApplyPin(step)
			// overload replaces it.
			m_stepApplyPin = new AuthSequenceStep(ApplyPin);			
			m_findPinPredicate = (new CIdentityFind("PIN")).CheckName;
		}

		// Запускает процесс выполнения
		public virtual void RunSequence()
		{
            _log.Debug(@"RunSequence");
			// Each run starts with an empty list, so a PIN never carries over from an earlier run.
			System.Collections.Generic.List<INamedData> exchangeData = new System.Collections.Generic.List<INamedData>();

            _log.Info(@"Execute pin receive step");
            m_stepReceivePin((exchangeData));

            _log.Info(@"Execute pin apply step");
            m_stepApplyPin((exchangeData));
		}
	
		public virtual Type SequenceType()
		{
            _log.Debug(@"SequenceType");

			return typeof(IPinSequence);
		}
		
		// Пользовательское взаимодействие, должна вызываться перед запуском
		public virtual void ReceivePinUI(AuthSequenceStep step)
		{
            _log.Debug(@"ReceivePinUI");

			m_stepReceivePin = step;
		}
		
		public void SetAuthenticator(TAuthType authType, Authentication authObj)
		{
            _log.Debug(@"SetAuthenticator");

			m_authType = authType;
			m_authObj = authObj;
		}		
	};
}
