/*
 * Holds the two steps of a PIN authentication sequence as AuthSequenceStep delegates, plus the
 * authenticator type and object stored by SetAuthenticator. By default the receive step is
 * ReceivePin and the apply step is the private ApplyPin, which takes the first "PIN" entry of the
 * exchanged data and passes its value to VerifyPin. ReceivePinUI and the public ApplyPin replace
 * these defaults.
 */
using System;
using System.Collections.Generic;

using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using log4net;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.Environment;

namespace Aladdin.CAPI.SCard.ApduServices
{
    partial class CPinAuth : IPinSequence
    {
        private log4net.ILog _log;
        AuthSequenceStep m_stepReceivePin;
        AuthSequenceStep m_stepApplyPin;
        CardSenderHolder m_SCard;
        Authentication m_authObj;
        Aladdin.CAPI.TAuthType m_authType;
        Predicate<INamedData> m_findPinPredicate;        
        private IApplet m_Applet;
        ConfigTokenApplet m_ConfigTokenApplet;

        public virtual void ApplyPin(AuthSequenceStep step)
        {
            _log.Debug("ApplyPin");
            m_stepApplyPin = step;
        }

        private void ApplyPin(List<INamedData> exchangeData)
        {
            _log.Debug("ApplyPin");
            // Expects the exchange data to hold a "PIN" entry; its value is passed on as found.
            VerifyPin(exchangeData.Find(m_findPinPredicate).Value());
        }

        public CPinAuth(CardSenderHolder scard, IApplet applet, ConfigTokenApplet configTokenApplet)
        {
            m_SCard = scard;
            m_Applet = applet;
            m_ConfigTokenApplet = configTokenApplet;
             
            _log = log4net.LogManager.GetLogger("ServicesLogging");

            m_stepReceivePin = new AuthSequenceStep(ReceivePin);
            // The method group resolves to the ApplyPin overload whose signature fits
            // AuthSequenceStep.
            m_stepApplyPin = new AuthSequenceStep(ApplyPin);
            // Built once and reused for every PIN lookup.
            m_findPinPredicate = new System.Predicate<INamedData>((new CIdentityFind("PIN")).CheckName);
        }
        
        public virtual System.Type SequenceType()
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
        
        public TAuthType AuthType
        {
            get
            {
                return m_authType;
            }
        }

    }
}
