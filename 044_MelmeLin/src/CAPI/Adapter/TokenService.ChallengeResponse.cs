using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Text;
using Aladdin.CAPI;
using MelmeLin.Common.Exceptions;
using static MelmeLin.Common.Helpers;

namespace MelmeLin.CAPI.Adapter
{
    public partial class TokenService
    {
        /// <summary>
        /// Ответ на вызов администратора: the applet's own response generator gets the challenge
        /// (as the sequence hands it to OnResponse) and the admin PIN (UTF-8, hex) under the names
        /// "challenge" and "password"; the response is returned as hex, as the sequence reads it.
        /// </summary>
        public string GenerateResponse(string challenge, string adminPin, string appletId)
        {
            CheckNullOrEmpty(challenge, "challenge");
            CheckNull(adminPin, "adminPin");
            CheckNullOrEmpty(appletId, "appletId");

            var description = ((IAppletProvider)Config.TokenServices).SupportedApplets.FirstOrDefault(a => a.Id == new Guid(appletId));
            if (description == null)
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);

            var exchangeData = new List<INamedData>
            {
                new CIdentityData("challenge", challenge),
                new CIdentityData("password", new SoapHexBinary(Encoding.UTF8.GetBytes(adminPin)).ToString())
            };
            var generator = (IGenerateResponse)Activator.CreateInstance(description.ResponseGenerator, exchangeData);
            return new SoapHexBinary(generator.GetResponse()).ToString();
        }
    }
}
