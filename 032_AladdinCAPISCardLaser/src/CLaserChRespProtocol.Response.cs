/*
 * Handles the response step of the Laser challenge-response exchange by adding a hex "response"
 * entry to the shared exchange data.
 */
using System.Collections.Generic;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Text;
using Aladdin.CAPI.SCard.ApduServices;

namespace Aladdin.CAPI.SCard.Laser
{
	partial class CLaserChRespProtocol
	{
		// Ответ на вызов: ключ администратора от пользователя, ответ от генератора апплета
		private void ReceiveResponse(List<INamedData> exchangeData)
		{
			_log.Debug(@"ReceiveResponse");
			// The key comes from the password callback and is cast to a string; its UTF-8 bytes
			// are hex-encoded for the generator.
			string password = (m_authObj as PasswordAuthentication).PasswordCallback(null, new PasswordFunction(InterceptPin)) as string;

			List<INamedData> generatorParams = new List<INamedData>();
			// Only the challenge, found by name, and the key are passed on.
			generatorParams.Add(exchangeData.Find(new CIdentityFind("challenge").CheckName));
			generatorParams.Add(new CIdentityData("password", new SoapHexBinary(Encoding.UTF8.GetBytes(password)).ToString()));

			byte[] response = new CLaserResponseGenerator(generatorParams).GetResponse();
			exchangeData.Add(new CIdentityData("response", new SoapHexBinary(response).ToString()));
		}
	};
}
