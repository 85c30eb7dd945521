/*
 * Logs in to the SF applet with a PIN entered as a hexadecimal string. The callback converts the
 * string to bytes, performs the PKCS#11 login and returns the original string, and then the PIN
 * text and the authentication type are added to the exchange data.
 */
using System;
using System.Collections.Generic;
using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.Logging;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace Aladdin.CAPI.SCard.SF
{
    [PublicAspect]
    public class SfLoginProtocol : CPkcs11LoginProtocol
    {
        public SfLoginProtocol(Module module) : base(module)
        {
        }

        override public void ReceivePin(List<INamedData> exchangeData)
        {
			String pin = ((m_authObj as PasswordAuthentication).PasswordCallback(null, 
				password => 
				{
					// SoapHexBinary turns hex text into bytes, so "0A0B" becomes 0x0A, 0x0B; input
					// that is not hex throws before any login.
					Byte[] pinBytes = SoapHexBinary.Parse(password).Value;

					// выполняем вход в апплет
					m_Module.Login(Pkcs11Session, (UInt32)ConvertAuthType(m_authType), pinBytes);

					// вернули пароль (PIN) пользователя в том виде, 
					// в котором он был получен, т.е. в шестнадцатеричном
					return password;
				})
			) as String;
            // The hex string, not the parsed bytes, is recorded as the PIN.
            exchangeData.Add(new CIdentityData("PIN", pin));	
            exchangeData.Add(new CIdentityData(typeof(TAuthType).Name, m_authType.ToString()));
        }
    }
}
