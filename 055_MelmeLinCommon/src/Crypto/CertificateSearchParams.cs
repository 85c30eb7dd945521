/*
 * Holds serializable criteria for picking one certificate from a Windows certificate store: either
 * a thumbprint, or an issuer distinguished name plus a set of EKU OIDs. SearchByThumbprint chooses
 * the mode, and GetCertificate sends the call to the matching search. CreateFromCertificate builds
 * criteria from an existing certificate in either mode. Both searches open the store, filter it,
 * accept a certificate only if its chain builds with revocation checking off, and close the store
 * in finally. When nothing fits they throw EAPLocaleException, with the error code chosen by store
 * location.
 */
namespace MelmeLin.Common.Crypto
{
  using System;
  using System.Linq;
  using System.Runtime.Serialization;
  using System.Security.Cryptography.X509Certificates;
  using log4net;
  using SYRERIX.Common;

  [DataContract]
  public class CertificateSearchParams
  {
    [DataMember]
    public string Thumbprint { get; set; }

    [DataMember]
    public string IssuerName { get; set; }

    [DataMember]
    public EnchancedKeyUsageItem[] EnchancedKeyUsages { get; set; }

    /// <summary>
    /// A non-empty Thumbprint always wins. With no issuer and no EKU array, thumbprint mode is
    /// forced even when Thumbprint is empty. Example: IssuerName "" with an empty, non-null EKU
    /// array and Thumbprint "" gives false, so the issuer search runs with an empty issuer name.
    /// </summary>
    [IgnoreDataMember]
    public bool SearchByThumbprint
    {
      get
      {
        if (string.IsNullOrEmpty(IssuerName) && EnchancedKeyUsages == null)
        {
          // if issuer name and enhanced key usages are not specified, thumbprint is required
          return true;
        }

        if (!string.IsNullOrEmpty(Thumbprint))
        {
          // if thumbprint is not empty, we must search by thumbprint - search params are optional
          return true;
        }

        return false;
      }
    }

    /// <summary>
    /// Follows the same mode choice as GetCertificate; EKUs are shown as comma-joined OIDs, or
    /// "None" when the array is null.
    /// </summary>
    public override string ToString()
    {
      if (SearchByThumbprint)
      {
        return string.Format("Thumbprint:'{0}'", Thumbprint);
      }
      return string.Format("IssuerName:'{0}', EKU:'{1}'", IssuerName, 
        EnchancedKeyUsages != null ? string.Join(", ", EnchancedKeyUsages.Select(eku => eku.OID).ToArray()) : "None");
    }

    /// <summary>
    /// Defaults to issuer-plus-EKU mode.
    /// </summary>
    public static CertificateSearchParams CreateFromCertificate(X509Certificate2 certificate)
    {
      return CreateFromCertificate(certificate, false);
    }

    public static CertificateSearchParams CreateFromCertificate(X509Certificate2 certificate, bool searchByThumbprint)
    {
      Helpers.CheckNull(certificate, "certificate");

      EnchancedKeyUsageItem[] ekuItems = X509CertificateValidaton.GetEnchancedKeyUsages(certificate);

      // Issuer mode needs the certificate's EKU list, so a certificate for which
      // GetEnchancedKeyUsages returns null is rejected here. Thumbprint mode does not need EKUs.
      if (!searchByThumbprint && ekuItems == null)
      {
        // if we search params is invalid
        throw new EAPException(string.Empty, EAPException.E_EAP_CERTIFICATE_NOT_CONTAINS_EKU);
      }

      // Fields for the mode not chosen are left empty or null, so SearchByThumbprint on the result
      // gives the mode asked for, provided the certificate has a non-empty thumbprint.
      return new CertificateSearchParams
      {
        Thumbprint = searchByThumbprint ? certificate.Thumbprint : string.Empty,
        IssuerName = !searchByThumbprint ? certificate.IssuerName.Name : string.Empty,
        EnchancedKeyUsages = !searchByThumbprint ? X509CertificateValidaton.GetEnchancedKeyUsages(certificate) : null
      };
    }

    /// <summary>
    /// Gets certificate from storage, found by searchParams
    /// </summary>
    /// <param name="storeLocation">Location of store where the certificate will be founded</param>
    /// <returns>Founded certificate</returns>
    public X509Certificate2 GetCertificate(StoreLocation storeLocation, ILog logger)
    {
      // A null logger falls back to the class's static logger.
      if (logger == null)
      {
        logger = _logger;
      }

      logger.DebugFormat("Certificate store location: '{0}'", storeLocation);

      X509Certificate2 certificate = null;

      if (SearchByThumbprint)
      {
        certificate = GetCertificateByThumbprint(storeLocation, logger);
      }
      else
      {
        certificate = GetCertificateByParams(storeLocation, logger);
      }

      if (certificate != null)
      {
        logger.DebugFormat("Selected certificate: '{0}'", certificate.Thumbprint);
      }
      else
      {
        logger.Debug("No certificate found");
      }

      return certificate;
    }

    /// <summary>
    /// Shallow copy: the clone shares the same EKU array, so changing its elements affects both
    /// objects.
    /// </summary>
    public CertificateSearchParams Clone()
    {
      return new CertificateSearchParams
      {
        EnchancedKeyUsages = this.EnchancedKeyUsages,
        IssuerName = this.IssuerName,
        Thumbprint = this.Thumbprint,
      };
    }

    private X509Certificate2 GetCertificateByThumbprint(StoreLocation storeLocation, ILog logger)
    {
      Helpers.CheckNullOrEmpty(Thumbprint, "thumbprint");

      X509Store store = new X509Store(storeLocation);
      // OpenExistingOnly opens only a store that already exists, instead of creating a new one.
      store.Open(OpenFlags.OpenExistingOnly);

      try
      {
        // Logs every thumbprint in the store at debug level before the search, through the static
        // logger rather than the logger parameter.
        _logger.DebugFormat("Certificates count in store: '{0}'", store.Certificates.Count);

        foreach (X509Certificate2 certInStore in store.Certificates)
        {
          _logger.DebugFormat("Certificate: '{0}'", certInStore.Thumbprint);
        }

        // validOnly is false, so expired or untrusted matches are also returned;
        // VerifyWithNoRevocationCheck judges them below.
        X509Certificate2Collection certificates = store.Certificates.Find(X509FindType.FindByThumbprint, Thumbprint, false);

        if (certificates.Count == 0)
        {
          // The error argument depends on the store: the machine name for LocalMachine, the
          // current user name for CurrentUser, otherwise the location itself.
          if (storeLocation == StoreLocation.LocalMachine)
          {
            throw new EAPLocaleException(EAPLocaleException.E_EAP_CERT_NOT_FOUND_AT_MACHINE_STORAGE, 
              new object[] { Thumbprint, Environment.MachineName });
          }
          else if (storeLocation == StoreLocation.CurrentUser)
          {
            throw new EAPLocaleException(EAPLocaleException.E_EAP_CERT_NOT_FOUND_AT_USER_STORAGE, 
              new object[] { Thumbprint, MelmeLin.Common.Helpers.GetCurrentUserName() });
          }
          else
          {
            throw new EAPLocaleException(EAPLocaleException.E_EAP_CERT_NOT_FOUND_AT_UNKNOWN_STORAGE, new object[] { storeLocation });
          }
        }

        // Returns the first match whose chain builds. If every match fails, the "found but
        // invalid" error is thrown instead of "not found".
        foreach (X509Certificate2 cert in certificates)
        {
          if (VerifyWithNoRevocationCheck(cert))
          {
            // found first valid certificate 
            return cert;
          }
        }

        throw new EAPLocaleException(EAPLocaleException.E_EAP_CERT_FOUND_BY_THUMBPRINT_INVALID, new object[] { Thumbprint });
      }
      finally
      {
        store.Close();
      }
    }

    private X509Certificate2 GetCertificateByParams(StoreLocation storeLocation, ILog logger)
    {
      Helpers.CheckNull(IssuerName, "searchParams.IssuerName");
      Helpers.CheckNull(EnchancedKeyUsages, "searchParams.EnchancedKeyUsages");

      // Set when any issuer match fails chain building, whether or not its EKUs matched. This flag
      // picks the "found but invalid" error over "not found".
      bool cerificateNoLongerValid = false;

      X509Store store = new X509Store(storeLocation);
      store.Open(OpenFlags.OpenExistingOnly);
      _logger.DebugFormat("Total certificates count: {0}", store.Certificates.Count);

      try
      {
        // validOnly is false here too, so validity is decided only by the chain check below.
        X509Certificate2Collection certificatesFoundedByIssuer = store.Certificates.Find(X509FindType.FindByIssuerDistinguishedName, IssuerName, false);
        _logger.DebugFormat("Certificates count after filter by DN: {0}", certificatesFoundedByIssuer.Count);

        for (int i = 0; i < certificatesFoundedByIssuer.Count; i++)
        {
          X509Certificate2 cert = certificatesFoundedByIssuer[i];

          bool enhancedKeyUsageIsCorrect = true;

          // Every listed OID must be present on the certificate; the first one missing rejects it.
          foreach (EnchancedKeyUsageItem eku in EnchancedKeyUsages)
          {
            if (!X509CertificateValidaton.CheckEnchancedKeyUsage(cert, eku.OID))
            {
              enhancedKeyUsageIsCorrect = false;
              break;
            }
          }

          // Example: the first match has wrong EKUs and a broken chain, the second has wrong EKUs
          // and a valid chain. Nothing is returned, and because of the first, the error is
          // E_EAP_CERT_FOUND_BY_ISSUER_INVALID.
          if (!VerifyWithNoRevocationCheck(cert))
          {
            cerificateNoLongerValid = true;
            enhancedKeyUsageIsCorrect = false;
          }

          if (enhancedKeyUsageIsCorrect)
          {
            return certificatesFoundedByIssuer[i];
          }
        }

        if (cerificateNoLongerValid)
        {
          throw new EAPLocaleException(EAPLocaleException.E_EAP_CERT_FOUND_BY_ISSUER_INVALID,
            new object[] { IssuerName });
        }
        else if (storeLocation == StoreLocation.LocalMachine)
        {
          throw new EAPLocaleException(EAPLocaleException.E_EAP_CERT_NOT_FOUND_AT_MACHINE_STORAGE, 
            new object[] { IssuerName, Environment.MachineName });
        }
        else if (storeLocation == StoreLocation.CurrentUser)
        {
          throw new EAPLocaleException(EAPLocaleException.E_EAP_CERT_NOT_FOUND_AT_USER_STORAGE, 
            new object[] { IssuerName, MelmeLin.Common.Helpers.GetCurrentUserName() });
        }
        else
        {
          throw new EAPLocaleException(EAPLocaleException.E_EAP_CERT_NOT_FOUND_AT_UNKNOWN_STORAGE, new object[] { storeLocation });
        }
      }
      finally
      {
        store.Close();
      }
    }

    /// <summary>
    /// Returns chain.Build's result at the current local time. Revocation isn't checked, so only
    /// other chain problems, such as expiry or an untrusted root, make it false.
    /// </summary>
    private static bool VerifyWithNoRevocationCheck(X509Certificate2 certificate)
    {
      X509Chain chain = new X509Chain();

      chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
      chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
      chain.ChainPolicy.VerificationTime = DateTime.Now;
      chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0);

      return chain.Build(certificate);
    }

    /// <summary>
    /// Shared by every instance: the fallback for GetCertificate and the logger the two search
    /// methods write to directly.
    /// </summary>
    private static ILog _logger = LogManager.GetLogger(typeof(CertificateSearchParams));
  }
}
