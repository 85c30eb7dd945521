/*
 * Logs a user into a PKCS#11 module session with a PIN, run as two delegate steps over one shared
 * list of named data. The constructor binds the receive step to ReceivePin and the apply step to
 * ApplyPin, and ReceivePinUI or ApplyPin(step) can replace either one. SetAuthenticator and
 * Pkcs11Session must be set before RunSequence. RunSequence then runs receive and apply in that
 * order.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections.Generic;

using Aladdin.CAPI;
using Aladdin.Logging;
using PostSharp.Aspects;
using PostSharp.Extensibility;


namespace Aladdin.CAPI.SCard.PKCS11
{
    using PKCS11 = global::Aladdin.CAPI.PKCS11;

    public class CPkcs11LoginProtocol : IPinSequence, IAuthProtocol
    {
        #region Log4net part section
        //
        // Object logging system (log4j model)
        protected log4net.ILog m_log = log4net.LogManager.GetLogger("ServicesLogging");
        #endregion
		
        #region IPinSequence members

        protected AuthSequenceStep m_stepReceivePin;
        protected AuthSequenceStep m_stepApplyPin;
        /// <summary>
        /// Session handle passed to Module.Login inside ReceivePin's callback.
        /// </summary>
        public UInt32 Pkcs11Session { get; set; }
        protected Authentication m_authObj;
        protected TAuthType m_authType;
		protected PKCS11.Module m_Module;

		public TAuthType AuthType
        {
            get { return m_authType; }
        }
		
		/// <summary>
		/// Default apply step is empty, because ReceivePin already performs the login.
		/// </summary>
		protected void ApplyPin(List<INamedData> exchangeData)
        {
		}

		/// <summary>
		/// Reads the PIN through the same callback as ReceivePin, but the delegate only echoes the
		/// password and logs nothing in.
		/// </summary>
		public string GetPin()
		{		
			string pin = (m_authObj as PasswordAuthentication).PasswordCallback(
				null, //ContainerInfo
				delegate(string password) 
				{
					return password;
				}
				) as string;
			return pin;
		}
		
        /// <summary>
        /// Process pin sequence events
        /// </summary> 
        public virtual void ReceivePin(List<INamedData> exchangeData)
        {
			PasswordAuthentication pwAuth = (m_authObj as PasswordAuthentication);
			
			// The login runs inside the delegate, so it happens only if the callback invokes it. A
			// callback result that is not a string becomes null here.
			string pin = pwAuth.PasswordCallback(
				null, //ContainerInfo
				delegate(string password) 
				{
					m_Module.Login(Pkcs11Session, (UInt32)ConvertAuthType(m_authType), password);
					return password;
				}
				) as string;
            // Stores the PIN and the auth type, keyed by the enum's type name, for the apply step.
            exchangeData.Add(new CIdentityData("PIN", pin));
            exchangeData.Add(new CIdentityData(typeof(TAuthType).Name, m_authType.ToString()));
        }

		/// <summary>
		/// Maps Admin to SecurityOfficer and DSPIN to ContextSpecific, and passes User and
		/// Maintenance through. Any other value throws InvalidEnumArgumentException.
		/// </summary>
		protected PKCS11.UserType ConvertAuthType(TAuthType authType)
		{
			PKCS11.UserType ut;
			switch (authType)
			{
				case TAuthType.User:
					ut = PKCS11.UserType.User;
					break;
				case TAuthType.Admin:
					ut = PKCS11.UserType.SecurityOfficer;
					break;
				case TAuthType.DSPIN:
					ut = PKCS11.UserType.ContextSpecific;
					break;
				case TAuthType.Maintenance:
					ut = PKCS11.UserType.Maintenance;
					break;
				default:
					throw new System.ComponentModel.InvalidEnumArgumentException();
			}
			return ut;
		}

        public CPkcs11LoginProtocol(PKCS11.Module module)
        {
            m_Module = module;
            m_stepReceivePin = new AuthSequenceStep(ReceivePin);
            m_stepApplyPin = new AuthSequenceStep(ApplyPin);
        }

        /// <summary>
        /// Run authentication protocol
        /// </summary> 
        public virtual void RunSequence()
        {
            List<INamedData> exchangeData = new List<INamedData>();
            m_log.Debug("Execute pin receive step");
			// Receive runs first because the apply step reads the list that receive fills.
			m_stepReceivePin(exchangeData);
			
			m_log.Debug("Execute pin apply step");
			m_stepApplyPin(exchangeData);	
        }

        /// <summary>
        /// Returns object type to which change pin events will be fired
        /// </summary> 
        public virtual System.Type SequenceType()
        {
            return typeof(IPinSequence);
        }

        /// <summary>
        /// GUI dialog to recieve pin data
        /// </summary> 
        public virtual void ReceivePinUI(AuthSequenceStep step)
        {
            // A replacement step bypasses the default Module.Login call.
            m_stepReceivePin = step;
        }

        /// <summary>
        /// Step to apply pin data
        /// </summary> 
        public virtual void ApplyPin(AuthSequenceStep step)
        {
            m_stepApplyPin = step;
        }

        #endregion

        /// <summary>
        /// authObj must be a PasswordAuthentication, since ReceivePin and GetPin cast it with "as"
        /// and call its callback.
        /// </summary>
        public void SetAuthenticator(TAuthType authType, Authentication authObj)
        {
            m_authType = authType;
            m_authObj = authObj;
        }
    }
}
