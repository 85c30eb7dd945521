/*
 * Signs a base64-encoded certificate request with a certificate the user chooses. SignCertRequest
 * gets the certificate from the virtual GetSelectedCertificate, which by default shows a
 * CertificateSelector filtered by the signing object's EKU list. It then decodes the request.
 * Store certificates are signed in process with SignedCms, and token certificates are signed
 * through the context's crypto service. The signature is returned as base64.
 */
using System;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using log4net;

namespace MelmeLin.Common.UI.Certificate
{
	public class ClientSigner
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof (ClientSigner));

		private ITokenCommandHandlerContext m_Context;

		public ClientSigner(ITokenCommandHandlerContext context)
		{
			m_Context = context;
		}

		public string SignCertRequest(string request, SignCryptographicObject cryptographicObject, string profileName)
		{
			var signCert = GetSelectedCertificate(profileName, cryptographicObject.EnchancedKeyUsageFilter);
			// A null selection, such as a cancelled dialog, becomes an exception carrying a
			// localized message.
			if (signCert == null) throw new Exception(Messages.ClientSigner_SelectCertificateToSign);
			logger.DebugFormat("Selected sign certificate serial number: {0}, location store: {1}", signCert.Certificate.SerialNumber, signCert.LocationStore);
			// Decoding happens only after a certificate is chosen, so malformed base64 raises
			// FormatException after the user has already been prompted.
			byte[] data = Convert.FromBase64String(request);

			if (signCert.LocationStore == CertificateLocationStore.CurrentUser)
			{
				return Convert.ToBase64String(SignData(signCert.Certificate, data, cryptographicObject));
			}
			if (signCert.LocationStore == CertificateLocationStore.Token)
			{
				return Convert.ToBase64String(SignData(signCert.Token, signCert.TokenCertificate, data, cryptographicObject));
			}
			// A certificate that is in neither the current user store nor a token yields null
			// rather than an exception.
			return null;
		}

		protected virtual CertificateInfo GetSelectedCertificate(string profileName, string[] oidsFilter)
		{
			var certSelector = new CertificateSelector(m_Context.TokenService, m_Context.CryptoService);
			var caption = String.Format(Messages.ClientSigner_Profile, profileName);

			// WindowHandle is cast through object to Control, so it must be a Control at runtime
			// or the cast throws.
			return certSelector.GetSelectedCertificate((Control)(object)m_Context.WindowHandle,
				Messages.ClientSigner_SelectCertificateRequestAgent,
				caption,
				oidsFilter);
		}

		protected byte[] SignData(IPhysicalToken token, ITokenCertificate signerCertificate, byte[] data, SignCryptographicObject cryptographicObject)
		{
			// Token signing is handed to the crypto service along with the token and its
			// certificate object.
			return m_Context.CryptoService.SignData(token, signerCertificate, data, cryptographicObject);
		}

		protected byte[] SignData(X509Certificate2 signerCertificate, byte[] data, SignCryptographicObject cryptographicObject)
		{
			try
			{
				// ContentInfo built this way is not detached, so Encode later returns a PKCS#7
				// blob that contains the request bytes as well as the signature.
				SignedCms signedCms = new SignedCms(new ContentInfo(data));

				CmsSigner signer = new CmsSigner(signerCertificate);
				// Extra attributes arrive base64-encoded. They are added as signed attributes, so
				// the signature covers them.
				if (cryptographicObject != null && cryptographicObject.EncodedAttributes != null)
				{
					var attributes = CryptoCore.CryptoService.GetCryptographicAttributeObjectCollection(Convert.FromBase64String(cryptographicObject.EncodedAttributes));
					for (int i = 0; i < attributes.Count; i++)
					{
						signer.SignedAttributes.Add(attributes[i]);
					}
				}

				// Passing silent as false lets the platform show a prompt, for example for a key
				// PIN, while computing the signature.
				signedCms.ComputeSignature(signer, false);
				return signedCms.Encode();
			}
			catch (Exception ex)
			{
				// The error is logged, then rethrown unchanged so the caller still sees the
				// original exception.
				logger.Error("Error at SignData", ex);
				throw;
			}
		}
	}
}
