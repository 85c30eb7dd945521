/*
 * Manages secure-logon authenticator records for one applet on a smart card: it lists them,
 * creates a new one with placeholder values, validates and saves edits, and moves the default flag
 * between records. Creating one picks a file name, fills in defaults and then writes the record.
 * Saving runs validation first, so a newly created record, with password mode 0 and empty names,
 * must be filled in before it can be saved. The instance also serves as its own applet service
 * description.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Aladdin.CAPI;
using Aladdin.SecureLogon;

namespace Aladdin.CAPI.SCard.ApduServices
{
    public partial class CSlAuthenticatorsService : ISlAuthenticatorsService, IAppletServiceDescription
    {
        log4net.ILog m_log;
        CardSenderHolder m_scard;
        UInt16 m_applet_id;
        
        /// <summary>
        /// Takes the card holder and applet id as given, without null checks, and logs to the
        /// "ServicesLogging" logger.
        /// </summary>
        public CSlAuthenticatorsService(CardSenderHolder scard, UInt16 applet_id)
        {
            m_log = log4net.LogManager.GetLogger("ServicesLogging");
            m_scard = scard;
            m_applet_id = applet_id;
        }
        #region ISlAuthenticatorsService:
        #region ReadAllAuthenticators
        public virtual ISlAuthenticator[] ReadAllAuthenticators()
        {
            m_log.Debug("Function 'virtual array<ISlAuthenticator^>^ ReadAllAuthenticators()' begin");
            return EnumerateAuthenticators();
        }
        #endregion;
        #region CreateAuthenticator
        public virtual ISlAuthenticator CreateAuthenticator()
        {
            m_log.Debug("Function 'virtual ISlAuthenticator^ CreateAuthenticator()' begin");
            // The delegate is bound to this instance, so the new authenticator calls back into
            // this service's GetAuthenticatorPassword when it needs its encrypted password.
            CSlAuthenticator auth = new CSlAuthenticator(GetUnusedFileName(), new TGetEncryptedPassword(this.GetAuthenticatorPassword));

            // Defaults are set before the first write, so the stored record holds these
            // placeholder values.
            SetAuthenticatorsDefaultData(auth);
            WriteNewAuthenticator(auth);

            return auth;
        }
        #endregion;
        #region SaveAuthenticator
        public virtual void SaveAuthenticator(ISlAuthenticator auth)
        {
            m_log.Debug("Function 'virtual void SaveAuthenticator(ISlAuthenticator^ auth)' begin");
            CheckAuthentikator(auth);
            // Passes the authenticator's own IsDefault, so saving never changes which record is
            // the default; SetDefaultAuthenticator does that.
            WriteExistingAuthenticator(auth, auth.IsDefault);
        }
        #endregion;
        #region SetDefaultAuthenticator
        public virtual void SetDefaultAuthenticator(ISlAuthenticator auth)
        {
            m_log.Debug("Function 'virtual void SetDefaultAuthenticator(ISlAuthenticator^ auth)' begin");
            string str;
            bool isNeedSetDefaultFlag = true;

            // Works from a fresh enumeration, not from cached objects, so it sees flags as they
            // currently stand.
            ISlAuthenticator[] authenticators = EnumerateAuthenticators();
            for (int i = 0; i < authenticators.Length; i++)
            {
                ISlAuthenticator authenticator = authenticators[i];
                if (authenticator.IsDefault)
                {
                    // Records are matched by Id rather than by reference, so a separately read
                    // copy of auth still counts as auth.
                    if (authenticator.Id == auth.Id)
                    {
                        isNeedSetDefaultFlag = false;
                    }
                    else
                    {
                        
                        str = authenticator.Domain;
                        string str2 = authenticator.LogonName;
                        DateTime dtime = authenticator.PasswordCreateDate;
                        string str3 = dtime.ToString();
                        DateTime dtime2 = authenticator.AuthCreateDate;
                        string str4 = dtime2.ToString();
                        bool flag = authenticator.IsDefault;
                        string str5 = flag.ToString();
                        string str6 = authenticator.PasswordMode.ToString();
                        ushort num = authenticator.Id;
                        m_log.DebugFormat("Set default flag to false in authenticator with Domain '{0}' LogonName '{1}' PasswordCreateDate '{2}' AuthCreateDate '{3}' IsDefault '{4}' PasswordMode '{5}' Id '{6}'", new object[] { str, str2, str3, str4, str5, str6, num.ToString() });
                        WriteExistingAuthenticator(authenticator, false);
                    }
                }
            }

            // Writes auth only if it was not already stored as default. For example, with A stored
            // as default and B not, SetDefaultAuthenticator(B) rewrites A with false, then B with
            // true. Calling it again for B writes nothing. The in-memory flag is set after the
            // write.
            if (isNeedSetDefaultFlag)
            {
                WriteExistingAuthenticator(auth, true);
                ((CSlAuthenticator)auth).IsDefault = true;
            }
        }
        #endregion;
        #region Description
        public virtual string DisplayName(System.Globalization.CultureInfo culture)
        {
            m_log.Debug("Function 'String^ DisplayName(CultureInfo^ culture)' begin");
            // The culture argument is ignored, so the same name comes back for every culture.
            return "Secure logon service";
        }
        #endregion

        #region IAppletServiceDescription:
        public virtual IAppletServiceDescription Description
        {
            get
            {
                return this;
            }
        }
        #region ServiceType
        public virtual Type ServiceType
        {
            get
            {
                // Returns the runtime type, so a subclass reports its own type.
                return this.GetType();
            }
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Null or empty logon name, domain or SID each fail with their own exception, checked in
        /// that order.
        /// </summary>
        private void CheckAuthentikator(ISlAuthenticator authenticator)
        {
            if (string.IsNullOrEmpty(authenticator.LogonName))
            {
                throw new CSlBadLogonNameException();
            }
            if (string.IsNullOrEmpty(authenticator.Domain))
            {
                throw new CSlBadDomainException();
            }
            if ((authenticator.Sid == null) || (authenticator.Sid.Length == 0))
            {
                throw new CSlBadSidException();
            }
            // Modes 1 and 2 need a non-null encrypted password, though an empty array passes. Mode
            // 0 is rejected outright, and any other value is unsupported.
            switch (((byte)authenticator.PasswordMode))
            {
                case 0:
                    throw new CSlBannedPasswordTypeException();

                case 1:
                case 2:
                    if (authenticator.EncryptedPassword == null)
                    {
                        throw new CSlBadEncryptedPasswordException();
                    }
                    break;

                default:
                    throw new CSlUnsupportedPasswordTypeException();
            }
        }

        private void SetAuthenticatorsDefaultData(CSlAuthenticator authenticator)
        {
            authenticator.LogonName = string.Empty;
            authenticator.Domain = string.Empty;
            byte[] buffer = new byte[0];
            authenticator.Sid = buffer;
            authenticator.IsDefault = false;
            authenticator.PasswordMode = (TPasswordMode)0;
            // Each date reads the clock separately, so the two creation dates can differ slightly.
            DateTime now = DateTime.Now;
            authenticator.PasswordCreateDate = now;
            now = DateTime.Now;
            authenticator.AuthCreateDate = now;
            buffer = new byte[0];
            authenticator.EncryptedPassword = buffer;
        }

        /// <summary>
        /// BitConverter gives "0A-1B", so the result here is "0A 1B".
        /// </summary>
        private string ByteArrayToHexString(byte[] arr)
        {
            string tmp = BitConverter.ToString(arr);
            return tmp.Replace("-", " ");
        }
    }
}
