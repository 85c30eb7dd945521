/*
 * Performs a challenge-response login against the card's admin key object in three steps that
 * share one list of named values per run. The default first step asks the card for 8 random bytes.
 * It stores them as hex under "challenge", together with the response generator's type name under
 * "responseTypeName". The middle step is expected to add a "response" entry. The default last step
 * selects twice, wraps that response in a command and throws unless the card answers 90 00.
 * CollectChallenge, ReceiveResponseUI and ApplyResponse(step) can replace any step before
 * RunSequence runs them.
 */
using System;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI;
using log4net;


namespace Aladdin.CAPI.SCard.Laser
{
	partial class CLaserChRespProtocol : IChallengeResponseSequence
	{
		private log4net.ILog _log;

		CardSenderHolder m_SCard;
		AuthSequenceStep m_collectChallenge;
		AuthSequenceStep m_collectResponse;
		AuthSequenceStep m_applyResponse;		
		Authentication m_authObj;

		//-----------------------------------------------------------------
		// Helper functions
		//-----------------------------------------------------------------
		private void ReceiveChallenge(System.Collections.Generic.List<INamedData> exchangeData)
		{
            _log.Debug(@"ReceiveChallenge");
            var arrCmd = new byte[] { 0x00, 0x84, 0x00, 0x00, 0x08}; // Get Random		
            byte [] arrRecv = null;

            arrRecv = m_SCard.SendCommand(arrCmd);

            _log.Info(@"Challenge received");
            
            // Needs at least 10 bytes. Resizing to 8 keeps only the first 8, so a 10-byte reply
            // drops its last two.
            if (arrRecv.Length < 10)
            {
                throw new Exception(Localizator.GetString("E_INVALID_CHALLANGE"));
            }
            Array.Resize(ref arrRecv, 8);
			// SoapHexBinary renders the 8 bytes as 16 hex characters for the named-value list.
			SoapHexBinary chlg = new SoapHexBinary(arrRecv);
			exchangeData.Add(new CIdentityData("challenge", chlg.ToString()));
			// Records the generator's assembly-qualified type name so later steps get it by name
			// alongside the challenge.
			exchangeData.Add(new CIdentityData("responseTypeName", typeof(CLaserResponseGenerator).AssemblyQualifiedName));	
		}

		// NOTE: HASH 8 bytes!! Кодируется на уровне уровне Authentication
		public virtual void ApplyResponse(AuthSequenceStep step)
		{
            _log.Debug(@"ApplyResponse");

			m_applyResponse = step;
		}

		private void ApplyResponse(System.Collections.Generic.List<INamedData> exchangeData)
		{
            _log.Debug(@"ApplyResponse");
			// Выберем приложение Admin Key
			// Make select instruction to admin KO
			byte [] reset = new byte[]{0x80, 0xA4, 0x00, 0x00};
            // The reply to this header-only select is not checked.
            m_SCard.SendCommand(reset);

            _log.Info(@"Admin KO selected");
			
			// Make yet another select command
			byte [] arrCmd = new byte[]{0x80, 0xA4,0x00, 0x00, 0x02, 0x00, 0x10};
            // This second select carries two data bytes, Lc 0x02; its reply is not checked either.
            m_SCard.SendCommand(arrCmd);

            _log.Info(@"Admin KO selected");

            SoapHexBinary response;
			Predicate<INamedData> predResp = (new CIdentityFind("response")).CheckName;
		
			byte [] arrSend = null;
            // If no earlier step added a "response" entry, Find returns null and this line fails
            // before any command is sent.
            response = SoapHexBinary.Parse(exchangeData.Find(predResp).Value());
			
            // Five header bytes plus the response. For example, an 8-byte response gives a 13-byte
            // command with Lc set to 8.
            arrSend = new byte[5 + response.Value.Length];
			arrSend[0] = 0x80;
			arrSend[1] = 0x82;
			arrSend[2] = 0x00;
			arrSend[3] = 0x00;
			arrSend[4] = (byte)response.Value.Length;
			response.Value.CopyTo(arrSend, 5);
			byte [] arrRecv = m_SCard.SendCommand(arrSend);

			// Only a reply starting 90 00 counts as success; any other first two bytes throw
			// E_EX_AUTH_FAILED.
			if (arrRecv[0] != 0x90 || arrRecv[1] != 0x00)
            {
				throw new Exception(Localizator.GetString("E_EX_AUTH_FAILED"));
            }
		}

		private object InterceptPin(string password)
		{
            _log.Debug(@"InterceptPin");

            return password;
		}

		// ctors
		public CLaserChRespProtocol(CardSenderHolder scard)
		{
            _log = log4net.LogManager.GetLogger(@"ServicesLogging");

            m_SCard = scard;			
			m_collectChallenge = new AuthSequenceStep(ReceiveChallenge);
			m_collectResponse = new AuthSequenceStep(ReceiveResponse);
			// The private overload taking the list becomes the default apply step; the public
			// ApplyResponse(step) overload replaces it.
			m_applyResponse = new AuthSequenceStep(ApplyResponse);

		}

		// Запускает процесс выполнения
		public virtual void RunSequence()
		{
            _log.Debug(@"RunSequence");
			// A fresh list on each run means no challenge or response carries over between runs.
			System.Collections.Generic.List<INamedData> exchangeData = new System.Collections.Generic.List<INamedData>();

            _log.Info(@"Receive challenge");
			m_collectChallenge((exchangeData));
            _log.Info(@"Collect response");
			m_collectResponse((exchangeData));
            _log.Info(@"Apply response");
			// The steps run strictly in order, so the apply step sees whatever the first two added
			// to the list.
			m_applyResponse((exchangeData));
		}
	
		public virtual Type SequenceType()
		{
            _log.Debug(@"SequenceType");
			return typeof(IChallengeResponseSequence);
		}
		
		//-----------------------------------------------------------------
		// Пользовательское взаимодействие, 
		//-----------------------------------------------------------------
		// должна вызываться перед запуском
		public virtual void CollectChallenge(AuthSequenceStep step)
		{
            _log.Debug(@"CollectChallenge");
			m_collectChallenge = step;
		}

		// Пользовательское взаимодействие
		public virtual void ReceiveResponseUI(AuthSequenceStep step)
		{
            _log.Debug(@"ReceiveResponseUI");
			m_collectResponse = step;
		}

        public void SetAuthenticator(TAuthType authType, Authentication authObj)
        {
            _log.Info(@"SetAuthenticator");
            // Only the Authentication object is kept; authType is ignored here.
            m_authObj = authObj;
        }
	};	
}
