/*
 * Runs a three-step challenge-response authentication over a reader session, in which a challenge
 * step, a response step and an apply step all read and write one shared list of named values. The
 * response step defaults to ReceiveResponse. It decodes the hex challenge, gets a password through
 * the authenticator's callback, and passes both to a generator that a subclass chooses. The hex
 * result is then added to the list as the response. The challenge and apply steps and the
 * authenticator must be set before RunSequence, which opens the session first.
 */
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.ApduServices;
using log4net;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.PKCS11
{
    public abstract class JcChallRespProtocol : IChallengeResponseSequence, IAuthProtocol
    {
        protected readonly log4net.ILog m_Logger = LogManager.GetLogger("ServicesLogging");
        protected readonly IReaderSession m_ReaderSession;
        protected readonly JcAppletEnum m_JcAppletType;
        protected AuthSequenceStep m_CollectChallenge;
        protected AuthSequenceStep m_CollectResponse;
        protected AuthSequenceStep m_ApplyResponse;
        protected Authentication m_AuthObj;
        protected AppSessionService m_SessionService;
        protected JcModule m_Module = new JcModule();

        [PublicAspect]
        public JcChallRespProtocol(IReaderSession readerSession,
            JcAppletEnum jcAppletType,
            AppSessionService sessionService)
        {
            this.m_ReaderSession = readerSession;
            this.m_JcAppletType = jcAppletType;
            this.m_SessionService = sessionService;
            // Default response step; ReceiveResponseUI can replace it with another delegate.
            m_CollectResponse = new AuthSequenceStep(ReceiveResponse);
        }

        /// <summary>
        /// Receives "challenge" and "password" entries, each held as a hex string, and returns the
        /// generator whose GetResponse bytes become the response.
        /// </summary>
        protected abstract IGenerateResponse GetResponseGenerator(List<INamedData> paramResp);

        [PublicAspect]
        private void ReceiveResponse(List<INamedData> exchangeData)
        {
            // The challenge step must have put a hex-text entry named "challenge" into the list.
            var challenge = exchangeData.Find((x) => 0 == x.Name().CompareTo("challenge"));
            var challengeValue = SoapHexBinary.Parse(challenge.Value()).Value;

            var passwordUI = m_AuthObj as PasswordAuthentication;
            // An identity delegate is passed so the callback's result is the password text itself.
            var passwordString = (string)passwordUI.PasswordCallback(null, (string password) => password);
            // Text is UTF-8 encoded and then hex-formatted, so "ab" becomes bytes 61 62.
            var passwordValue = Encoding.UTF8.GetBytes(passwordString);

            var generatorParameters = new List<INamedData>();
            generatorParameters.Add(new CIdentityData("challenge", new SoapHexBinary(challengeValue).ToString()));
            generatorParameters.Add(new CIdentityData("password", new SoapHexBinary(passwordValue).ToString()));

            var generator = GetResponseGenerator(generatorParameters);

            var responseValue = generator.GetResponse();

            // The apply step, which runs next on the same list, reads the "response" entry.
            exchangeData.Add(new CIdentityData("response", new SoapHexBinary(responseValue).ToString()));
        }

        [PublicAspect]
        public virtual void CollectChallenge(AuthSequenceStep step)
        {
            m_CollectChallenge = step;
        }


        [PublicAspect]
        public virtual void ReceiveResponseUI(AuthSequenceStep step)
        {
            m_CollectResponse = step;
        }


        [PublicAspect]
        public virtual void ApplyResponse(AuthSequenceStep step)
        {
            m_ApplyResponse = step;
        }


        [PublicAspect]
        public virtual void RunSequence()
        {
            m_SessionService.OpenSession(m_ReaderSession);

            // Passed in turn to all three steps.
            var ioBuffer = new List<INamedData>();

            this.m_Logger.Debug("Receive challenge");
            m_CollectChallenge(ioBuffer);
            this.m_Logger.Debug("Collect response");
            m_CollectResponse(ioBuffer);
            this.m_Logger.Debug("Apply response");
            m_ApplyResponse(ioBuffer);
        }

        [PublicAspect]
        public virtual Type SequenceType()
        {
            return typeof(IChallengeResponseSequence);
        }

        [PublicAspect]
        public void SetAuthenticator(TAuthType authType, Authentication authObj)
        {
            // Only the object is kept; ReceiveResponse casts it to PasswordAuthentication.
            m_AuthObj = authObj;
        }
    }
}
