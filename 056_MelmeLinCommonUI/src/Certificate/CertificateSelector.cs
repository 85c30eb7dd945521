/*
 * Lets the user pick one or several certificates in a CertificateSelectDialog, which gets its list
 * by raising OnCertificatesRequested, answered here by GetCertificates. GetCertificates first
 * collects the certificates on every connected token, each paired with its token. It then adds
 * personal-store certificates that have a private key and are not already listed from a token.
 * Finally it keeps only those matching at least one of the given EKU OIDs. Both selection methods
 * return null unless the dialog is closed with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using SYRERIX.Common;
using log4net;

namespace MelmeLin.Common.UI.Certificate
{
	public class CertificateSelector
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof (CertificateSelector).Name);

		private readonly ITokenService m_TokenService;
		private readonly ICryptoService m_CryptoService;

		public CertificateSelector(ITokenService tokenService, ICryptoService cryptoService)
		{
			Helpers.CheckNull(tokenService, "TokenService");
			Helpers.CheckNull(cryptoService, "CryptoService");
			m_TokenService = tokenService;
			m_CryptoService = cryptoService;
		}

		public CertificateInfo GetSelectedCertificate(Control parentControl, string dialogTitle, string dialogCaption, string[] ekuOidsFilter)
		{
			// The handler is attached before ShowDialog so the open dialog can request its list,
			// and detached before the using block disposes the dialog.
			using (var certDialog = new CertificateSelectDialog(dialogTitle, dialogCaption, false, null))
			{
				var onCerificatesRequested = new GetCertificatesDelegate(() => GetCertificates(ekuOidsFilter));
				certDialog.OnCertificatesRequested += onCerificatesRequested;
				CertificateInfo certificate = null;
				if (certDialog.ShowDialog(parentControl) == DialogResult.OK)
				{
					certificate = certDialog.SelectedCertificate;
				}
				certDialog.OnCertificatesRequested -= onCerificatesRequested;
				return certificate;
			}
		}

		public CertificateInfo[] GetMultiSelectedCertificates(Control parentControl, string dialogTitle, string dialogCaption, string[] ekuOidsFilter, string[] selectedThumbprints)
		{
			// The thumbprints are passed to the dialog along with multi-select mode; the result is
			// the dialog's MultiSelectedCertificates, or null if it was not closed with OK.
			using (var certDialog = new CertificateSelectDialog(dialogTitle, dialogCaption, true, selectedThumbprints))
			{
				var onCerificatesRequested = new GetCertificatesDelegate(() => GetCertificates(ekuOidsFilter));
				certDialog.OnCertificatesRequested += onCerificatesRequested;
				CertificateInfo[] certificate = null;
				if (certDialog.ShowDialog(parentControl) == DialogResult.OK)
				{
					certificate = certDialog.MultiSelectedCertificates;
				}
				certDialog.OnCertificatesRequested -= onCerificatesRequested;
				return certificate;
			}
		}

		private bool CheckCertificate(X509Certificate2 certificate, string[] oidsFilter)
		{
			// A null filter accepts every certificate. An empty array accepts none, because Any
			// over no elements is false.
			if (oidsFilter == null) return true;
			return oidsFilter.Any(oid => X509CertificateValidaton.CheckEnchancedKeyUsage(certificate, oid));
		}

		public CertificateInfo[] GetCertificates(string[] oidsFilter)
		{
			List<CertificateInfo> certificates = new List<CertificateInfo>();
			// Each token's certificates are flattened into token and certificate pairs, so every
			// resulting CertificateInfo keeps the token that holds it.
			var certsInTokens = m_TokenService.GetConnectedTokens(false)
				.SelectMany(t => m_CryptoService.EnumerateCertificates(t).Select(cert => new {Token = t, Certificate = cert})).ToArray();

			Logger.DebugFormat("Certificates in tokens: '{0}'", certsInTokens.Length);
			foreach (var ct in certsInTokens)
			{
				Logger.DebugFormat("Token: '{0}', Certificate: '{1}'", ct.Token == null ? "" : ct.Token.TokenId, ct.Certificate == null ? "" : ct.Certificate.Thumbprint);
				certificates.Add(new CertificateInfo(ct.Token, ct.Certificate));
			}

			X509Certificate2[] certsInStore = new X509Certificate2[] { };
			var locStore = StoreLocation.CurrentUser;
			switch (locStore)
			{
				case StoreLocation.CurrentUser:
					certsInStore = GetCurrentUserCertificates();
					break;
				case StoreLocation.LocalMachine:
					certsInStore = GetLocalMachineCertificates();
					break;
			}
			// Store certificates without a private key are dropped before the duplicate check.
			certsInStore = certsInStore.Where(c => c.HasPrivateKey).ToArray();

			Logger.DebugFormat("Certificates in store with private key: '{0}'", certsInStore.Length);
			foreach (var cs in certsInStore)
			{
				Logger.DebugFormat("Certificate: '{0}'", cs.Thumbprint);
			}

			// A store certificate equal to one already taken from a token is dropped. For example,
			// a card certificate that also appears in the user store shows up once, as the token
			// entry.
			certsInStore = certsInStore.Where(c => !certificates.Exists(ci => ci.Certificate.Equals(c))).ToArray();

			Logger.DebugFormat("Certificates in store, that do not exist in token: '{0}'", certsInStore.Length);
			foreach (var cs in certsInStore)
			{
				Logger.DebugFormat("Certificate: '{0}'", cs.Thumbprint);
			}

			certificates.AddRange(certsInStore.Select(c => new CertificateInfo(c)));

			// The EKU filter runs after the merge, so it applies to token and store certificates
			// alike.
			certificates = certificates.Where(c => CheckCertificate(c.Certificate, oidsFilter)).ToList();

			Logger.DebugFormat("Result certificates after filtering by oidsFilter: '{0}'", certificates.Count);
			foreach (var cs in certificates)
			{
				Logger.DebugFormat("Certificate: '{0}', locationStore: '{1}', locationName: '{2}'", cs.Thumbprint, cs.LocationStore, cs.LocationName);
			}

			return certificates.ToArray();
		}

		private X509Certificate2[] GetCurrentUserCertificates()
		{
			var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			// OpenExistingOnly makes Open fail instead of creating a missing store. The finally
			// block closes the store even if enumeration throws.
			store.Open(OpenFlags.OpenExistingOnly);
			try
			{
				return store.Certificates.OfType<X509Certificate2>().ToArray();
			}
			finally
			{
				store.Close();
			}
		}

		private X509Certificate2[] GetLocalMachineCertificates()
		{
			var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
			store.Open(OpenFlags.OpenExistingOnly);
			try
			{
				// The same pattern as GetCurrentUserCertificates, but reading the local machine's
				// personal store.
				return store.Certificates.OfType<X509Certificate2>().ToArray();
			}
			finally
			{
				store.Close();
			}
		}
	}
}
