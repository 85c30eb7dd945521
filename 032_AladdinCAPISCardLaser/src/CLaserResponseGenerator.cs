/*
 * Decodes both hex parameters and encrypts the challenge as it is, returning the ciphertext as the
 * response.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography;
using Aladdin.CAPI.SCard.ApduServices;

namespace Aladdin.CAPI.SCard.Laser
{
	/// <summary>
	/// Ответ на вызов апплета Laser: вызов ("challenge"), зашифрованный 3DES (ECB) на ключе
	/// администратора ("password"; 16 или 24 байта).
	/// </summary>
	public class CLaserResponseGenerator : IGenerateResponse
	{
		List<INamedData> m_params;

		public CLaserResponseGenerator(List<INamedData> paramResp)
		{
			m_params = paramResp;
		}

		public byte[] GetResponse()
		{
			byte[] challenge = SoapHexBinary.Parse(m_params.Find(new CIdentityFind("challenge").CheckName).Value()).Value;
			byte[] key = SoapHexBinary.Parse(m_params.Find(new CIdentityFind("password").CheckName).Value()).Value;

			using (TripleDES des = TripleDES.Create())
			{
				// Without padding, the challenge length must be a multiple of 8 bytes or
				// TransformFinalBlock throws; an 8-byte challenge gives an 8-byte response.
				des.Mode = System.Security.Cryptography.CipherMode.ECB; des.Padding = System.Security.Cryptography.PaddingMode.None;
				// ECB uses no IV, so null is passed.
				using (ICryptoTransform encryptor = des.CreateEncryptor(key, null))
				{
					return encryptor.TransformFinalBlock(challenge, 0, challenge.Length);
				}
			}
		}
	}
}
