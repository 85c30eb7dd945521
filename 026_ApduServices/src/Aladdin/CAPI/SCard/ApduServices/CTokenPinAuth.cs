using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.Environment;
using log4net;

namespace Aladdin.CAPI.SCard.ApduServices
{
    // ISO 7816-4 commands of the PIN services: the reference of a PIN (P2) is its TAuthType
    // value (User 1, Admin 2, PUK 3, DSPIN 4).
    partial class CPinAuth
    {
        // runs the receive step, then the apply step, over one fresh exchange list
        public virtual void RunSequence()
        {
            _log.Debug("RunSequence");
            List<INamedData> exchangeData = new List<INamedData>();

            _log.Info("Execute pin receive step");
            m_stepReceivePin(exchangeData);

            _log.Info("Execute pin apply step");
            m_stepApplyPin(exchangeData);
        }

        // asks the authentication object for the PIN and adds it as "PIN"
        private void ReceivePin(List<INamedData> exchangeData)
        {
            _log.Debug("ReceivePin");
            try
            {
                String pin = (m_authObj as PasswordAuthentication).PasswordCallback(null, new PasswordFunction(InterceptPin)) as String;
                exchangeData.Add(new CIdentityData("PIN", pin));
            }
            catch (Exception e) { throw new ReceivePinException(e); }
        }

        private object InterceptPin(string password)
        {
            _log.Debug("InterceptPin");
            return password;
        }

        // VERIFY (00 20 00 P2) with the PIN as UTF-8
        private void VerifyPin(string pin)
        {
            try { m_SCard.Transmit(CTokenPinAuth.PinCommand(0x20, 0x00, m_authType, pin)); }
            catch (Exception e) { throw new ApplyPinException(e); }
        }
    }

    /// <summary>
    /// PIN authentication service of an APDU applet: PIN verification, change and unblock by ISO
    /// 7816-4 commands.
    /// </summary>
    public class CTokenPinAuth : IAppletAuth, IAppletServiceDescription
    {
        private log4net.ILog _log;
        private CardSenderHolder m_SCard;
        private IApplet m_Applet;
        private ConfigTokenApplet m_ConfigTokenApplet;
        private List<IAuthProtocol> m_activeAuthenticators = new List<IAuthProtocol>();

        public CTokenPinAuth(CardSenderHolder scard, IApplet applet, ConfigTokenApplet configTokenApplet)
        {
            m_SCard = scard;
            m_Applet = applet;
            m_ConfigTokenApplet = configTokenApplet;
            _log = log4net.LogManager.GetLogger("ServicesLogging");
        }

        public CTokenPinAuth()
        {
            _log = log4net.LogManager.GetLogger("ServicesLogging");
        }

        // APDU with the reference of the PIN type and the PIN as UTF-8 data (none when pin is null)
        internal static byte[] PinCommand(byte ins, byte p1, TAuthType authType, string pin)
        {
            byte[] data = (pin == null) ? new byte[0] : Encoding.UTF8.GetBytes(pin);
            byte[] command = new byte[(data.Length == 0) ? 4 : 5 + data.Length];
            command[0] = 0x00; command[1] = ins; command[2] = p1; command[3] = (byte)authType;
            if (data.Length != 0) { command[4] = (byte)data.Length; data.CopyTo(command, 5); }
            return command;
        }

        #region IAppletServiceDescription
        public virtual Type ServiceType { get { return typeof(IAppletAuth); } }

        public virtual string DisplayName(CultureInfo culture) { return "libapdu pin authentication"; }

        public virtual IAppletServiceDescription Description { get { return this; } }
        #endregion

        #region IAppletAuth
        /// <summary>
        /// The applet was selected by the provider that found it on the card; the table of
        /// internal applet ids to AIDs was in the native libapdu and is not in the sources.
        /// </summary>
        public virtual void Select()
        {
            _log.Debug("Select");
        }

        public virtual IAuthProtocol[] GetAuthenticators()
        {
            _log.Debug("GetAuthenticators");
            return new IAuthProtocol[] { new CPinAuth(m_SCard, m_Applet, m_ConfigTokenApplet) };
        }

        public virtual void SelectAuthObject(TAuthType authType, Authentication authObj)
        {
            _log.Debug("SelectAuthObject");
            try
            {
                CPinAuth pinAuth = new CPinAuth(m_SCard, m_Applet, m_ConfigTokenApplet);
                pinAuth.SetAuthenticator(authType, authObj);
                m_activeAuthenticators.Add(pinAuth);
            }
            catch (Exception e) { throw new SelectAuthObjException(e); }
        }

        public virtual void ClearAuthObjects()
        {
            m_activeAuthenticators.Clear();
        }

        // runs the selected protocols in selection order
        public virtual void Authenticate()
        {
            _log.Debug("Authenticate");
            foreach (IAuthProtocol protocol in m_activeAuthenticators)
                protocol.RunSequence();
        }

        // VERIFY with P1 FF resets the verified state of the user PIN
        public virtual void AuthReset()
        {
            _log.Debug("AuthReset");
            try { m_SCard.Transmit(PinCommand(0x20, 0xFF, TAuthType.User, null)); }
            catch (Exception e) { throw new LogoutException(e); }
        }

        // CHANGE REFERENCE DATA with P1 01: the new PIN only, after the PIN was verified
        public virtual void ChangeAuthData(TAuthType authType, string newAuthData)
        {
            _log.Debug("ChangeAuthData");
            try { m_SCard.Transmit(PinCommand(0x24, 0x01, authType, newAuthData)); }
            catch (Exception e) { throw new ChangeAuthException(e); }
        }

        // VERIFY of the admin PIN, then RESET RETRY COUNTER of the user PIN (P1 03)
        public virtual void UnblockUserByPin(string adminPin)
        {
            _log.Debug("UnblockUserByPin");
            try
            {
                m_SCard.Transmit(PinCommand(0x20, 0x00, TAuthType.Admin, adminPin));
                m_SCard.Transmit(PinCommand(0x2C, 0x03, TAuthType.User, null));
            }
            catch (Exception e) { throw new AuthenticateException(e); }
        }

        /// <summary>
        /// The challenge-response protocol of these applets was in the native libapdu.
        /// </summary>
        public virtual void UnblockUserByChallResp(string adminPin)
        {
            throw new NotSupportedException();
        }

        // RESET RETRY COUNTER with P1 02: sets the PIN of the type to the new value
        public virtual void SetPin(string pin, TAuthType pinType)
        {
            _log.Debug("SetPin");
            try { m_SCard.Transmit(PinCommand(0x2C, 0x02, pinType, pin)); }
            catch (Exception e) { throw new ChangeAuthException(e); }
        }
        #endregion
    }
}
