/*
 * Checks X509 certificates against configurable rules: a chain build under the given revocation
 * and verification policy, a required set of key usage bits, and an optional key algorithm check.
 * Localized reasons for every failure are gathered into one status text. Static helpers read key
 * usage and enhanced key usage extensions directly, and GetDnsName takes the first DNS entry from
 * the subject alternative names through a caller-supplied extension parser. An instance holds only
 * its settings and logger, so one instance can validate many certificates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Localization;
using SYRERIX.Common;
using log4net;

namespace MelmeLin.Common
{
    /// <summary>
    /// Класс, для проверки валидности сертификата.
    /// </summary>
    public class X509CertificateValidaton
    {
        /// <summary>
        /// Chain policy settings copied onto a new X509Chain on each Validate call.
        /// </summary>
        private X509RevocationMode m_RevocationMode;
        private X509RevocationFlag m_RevocationFlag;
        /// <summary>
        /// Every bit set here must be present in the certificate's key usage extension; None
        /// requires nothing.
        /// </summary>
        private X509KeyUsageFlags m_KeyUsageFlags;
        private X509VerificationFlags m_VerificationFlags;

        private ILog logger;
        /// <summary>
        /// Optional; when null, Validate skips the algorithm check.
        /// </summary>
        private ICertificateKeyValidator keyValidator;

        public X509CertificateValidaton(
            X509RevocationMode RevocationMode,
            X509RevocationFlag RevocationFlag,
            X509KeyUsageFlags KeyUsageFlags,
            X509VerificationFlags VerifyFlags,
            ILog Logger,
            ICertificateKeyValidator KeyValidator
            )
        {
            this.m_RevocationMode = RevocationMode;
            this.m_RevocationFlag = RevocationFlag;
            this.m_KeyUsageFlags = KeyUsageFlags;
            this.m_VerificationFlags = VerifyFlags;

            if (Logger == null)
            {
                // A null logger falls back to a named log4net logger, so Validate can log without
                // checking.
                logger = LogManager.GetLogger("CertificateValidator");
            }
            else
            {
                logger = Logger;
            }

            this.keyValidator = KeyValidator;
        }

        /// <summary>
        /// Валидация сертификата.
        /// </summary>
        /// <param name="Certificate">Сертификат, который нужно проверить.</param>
        /// <param name="Status">Результат валидации.</param>
        /// <returns>true - если сертификат валиден.</returns>
        public bool Validate(X509Certificate2 Certificate, out string Status)
        {
            // All checks run even after one fails, so Status lists every reason, one per line. The
            // result is true only when the chain, key usage and optional key checks all pass. Any
            // exception is logged and rethrown.
            try
            {
                StringBuilder StatusBuilder = new StringBuilder();
                Status = string.Empty;

                bool Success = true;

                X509Chain ch = new X509Chain();
                ch.ChainPolicy.RevocationFlag = m_RevocationFlag;
                ch.ChainPolicy.RevocationMode = m_RevocationMode;
                ch.ChainPolicy.VerificationFlags = m_VerificationFlags;
                // Verification uses the current UTC time, so validity periods are judged as of
                // this call.
                ch.ChainPolicy.VerificationTime = DateTime.UtcNow;

                logger.DebugFormat("Chain Policy. RevocationFlag:{0}, RevocationMode:{1}, " +
                    "VerificationFlags:{2}, ValidationTime:{3}",
                    ch.ChainPolicy.RevocationFlag.ToString(),
                    ch.ChainPolicy.RevocationMode.ToString(),
                    ch.ChainPolicy.VerificationFlags.ToString(),
                    ch.ChainPolicy.VerificationTime.ToString());

                // A failed build adds one localized line per chain status. A successful build adds
                // nothing, and the later checks run either way.
                if (!ch.Build(Certificate))
                {
                    Success = false;
                    foreach (X509ChainStatus s in ch.ChainStatus)
                    {
                        StatusBuilder.AppendLine(Helpers.GetX509ChainStatusFlagInfo(s.Status));
                        logger.DebugFormat("Chain status:{0}",
                            s.Status.ToString());
                    }

                    logger.DebugFormat("Validation failed. Status:{0}", Status);
                }

                X509KeyUsageFlags flags = m_KeyUsageFlags;
                // Splitting the flag text recovers the individual bits. For example,
                // DigitalSignature combined with KeyEncipherment gives two names, each parsed back
                // so that each missing bit can be reported on its own. A value of None parses to a
                // zero flag, which always passes.
                string[] flagNames = flags.ToString().Split(',');
                List<X509KeyUsageFlags> flagList = new List<X509KeyUsageFlags>();
                foreach (string s in flagNames)
                {
                    X509KeyUsageFlags flag = (X509KeyUsageFlags)Enum.Parse(typeof(X509KeyUsageFlags), s, true);
                    flagList.Add(flag);
                }

                logger.Debug("Validate certificate key usage...");
                // Starts as an empty extension whose usage is None, so a certificate without a key
                // usage extension fails every required nonzero bit. If several such extensions
                // exist, the last one is checked.
                X509KeyUsageExtension keyUsage = new X509KeyUsageExtension();
                // Получение флагов использования ключа.
                foreach (X509Extension ext in Certificate.Extensions)
                {
                    if (ext.Oid.Value == "2.5.29.15")
                    {
                        keyUsage = (X509KeyUsageExtension)ext;
                    }
                }

                logger.DebugFormat("Certificate key usage:{0}", keyUsage == null ? "None" : keyUsage.KeyUsages.ToString());

                List<string> keyUsageInfo = new List<string>();
                foreach (X509KeyUsageFlags flag in flagList)
                {
                    // A bit passes only if the certificate has it. For example, requiring
                    // DigitalSignature on a certificate with only KeyEncipherment adds one name to
                    // the list and fails validation.
                    if ((keyUsage.KeyUsages & flag) != flag)
                    {
                        keyUsageInfo.Add(string.Format("{0}", Helpers.GetX509UsageFlagName(flag)));
                        Success = false;
                    }
                }

                if(keyUsageInfo.Count > 0)
                {
                    // Missing usages form a single line after the localized limitations text, in
                    // lowercase, separated by semicolons and ending with a period.
                    StatusBuilder.Append(Messages.I_EAP_CRYPTO_CERT_LIMITATIONS).Append(" ");
                    StatusBuilder.Append(
                        string.Join("; ",
                        keyUsageInfo.Select(kvi => kvi.ToLower()).ToArray())).Append(".");
                    StatusBuilder.AppendLine();
                }

                logger.DebugFormat("Key usage validation result: {0}", Success ? "Valid": "Invalid");

                logger.Debug("Validate certificate using X509ChainPolicy...");
                if(keyValidator != null)
                {
                    // The validator receives the certificate's full DER encoding. On rejection,
                    // the status names the public key algorithm by its friendly name.
                    if(!keyValidator.Validate(Certificate.RawData))
                    {
                        Success = false;
                        StatusBuilder.Append(string.Format(
                            Messages.I_EAP_CRYPTO_INVALID_CERT_ALG,
                            Certificate.PublicKey.Oid.FriendlyName));
                        StatusBuilder.AppendLine();
                    }
                }

                // Trim removes the trailing line break left by AppendLine, and yields an empty
                // string when every check passed.
                Status = StatusBuilder.ToString().Trim();

                return Success;
            }
            catch (Exception ex)
            {
                logger.Error("Error at validation certificate", ex);
                throw;
            }
        }

        /// <summary>
        /// Проверка флага X509KeyUsageExtension в сертификате.
        /// </summary>
        /// <param name="certificate"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static bool CheckKeyUsage(X509Certificate2 certificate, X509KeyUsageFlags flag)
        {
            // Returns true as soon as one key usage extension holds all bits of flag, so a
            // combined flag needs every bit. With no such extension the result is false, even for
            // a zero flag.
            SYRERIX.Common.Helpers.CheckNull(certificate, "Certificate");

            X509ExtensionEnumerator enumerator = certificate.Extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Extension ext = enumerator.Current;
                if (ext.Oid.Value == "2.5.29.15")
                {
                    X509KeyUsageExtension keyUsage = (X509KeyUsageExtension)ext;
                    if ((keyUsage.KeyUsages & flag) == flag)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Поверка наличия OID'а в X509ExtendedKeyUsageExtension.
        /// </summary>
        /// <param name="certificate"></param>
        /// <param name="keyUsageOid"></param>
        /// <returns></returns>
        public static bool CheckEnchancedKeyUsage(X509Certificate2 certificate, string keyUsageOid)
        {
            // Compares the OID string exactly against each entry of every enhanced key usage
            // extension; friendly names are never compared.
            SYRERIX.Common.Helpers.CheckNull(certificate, "Certificate");
            SYRERIX.Common.Helpers.CheckNullOrEmpty(keyUsageOid, "KeyUsageOid");

            X509ExtensionEnumerator enumerator = certificate.Extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Extension ext = enumerator.Current;
                if (ext.Oid.Value == "2.5.29.37")
                {
                    X509EnhancedKeyUsageExtension keyUsage = (X509EnhancedKeyUsageExtension)ext;
                    OidEnumerator oidEnumerator = keyUsage.EnhancedKeyUsages.GetEnumerator();
                    while (oidEnumerator.MoveNext())
                    {
                        if (oidEnumerator.Current.Value == keyUsageOid)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reads only the first enhanced key usage extension and returns its entries as name and
        /// OID pairs. Returns null when the certificate has no such extension, and an empty array
        /// when the extension lists no purposes.
        /// </summary>
        public static EnchancedKeyUsageItem[] GetEnchancedKeyUsages(X509Certificate2 certificate)
        {
            SYRERIX.Common.Helpers.CheckNull(certificate, "Certificate");

            X509ExtensionEnumerator enumerator = certificate.Extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Extension ext = enumerator.Current;
                if (ext.Oid.Value == "2.5.29.37")
                {
                    X509EnhancedKeyUsageExtension keyUsage = (X509EnhancedKeyUsageExtension)ext;
                    List<EnchancedKeyUsageItem> items = new List<EnchancedKeyUsageItem>();

                    OidEnumerator oidEnumerator = keyUsage.EnhancedKeyUsages.GetEnumerator();
                    while (oidEnumerator.MoveNext())
                    {
                        Oid oid = oidEnumerator.Current;
                        items.Add(new EnchancedKeyUsageItem()
                        {
                            Name = oid.FriendlyName,
                            OID = oid.Value
                        });
                    }

                    return items.ToArray();
                }
            }

            return null;
        }

        /// <summary>
        /// Parsing is delegated to getCertificateExtensions, which receives the raw certificate
        /// bytes. The method returns the first DNS entry of the first subject alternative names
        /// extension. Each missing step, from no extensions to no DNS name, throws
        /// CertificateSubjectNotFoundException rather than returning null.
        /// </summary>
        public static string GetDnsName(X509Certificate2 cert, Func<byte[], CertificateExtension[]> getCertificateExtensions)
        {
            SYRERIX.Common.Helpers.CheckNull(getCertificateExtensions, "getCertificateExtensions");

            CertificateExtension[] extensions = getCertificateExtensions(cert.RawData);

            if (extensions == null || !extensions.Any()) throw new CertificateSubjectNotFoundException("No extensions found in given certificate");

            SubjectAlternativeNamesExtension subjectAlternationNamesExtension =
                extensions.OfType<SubjectAlternativeNamesExtension>().FirstOrDefault();
            if (subjectAlternationNamesExtension == null)
            {
                throw new CertificateSubjectNotFoundException("SubjectAlternativeNamesExtension is not found in certificate extensions");
            }

            AlternativeName dnsName =
                subjectAlternationNamesExtension.Names.FirstOrDefault(
                    e => e.NameType == AlternativeNameType.DNSName);

            if (dnsName == null) throw new CertificateSubjectNotFoundException("DNSName is not found in SubjectAlternativeNamesExtension values");

            return dnsName.Value;
        }    
    }

    /// <summary>
    /// Thrown by GetDnsName when no DNS name can be found, with a message saying which lookup step
    /// came up empty.
    /// </summary>
    public class CertificateSubjectNotFoundException :Exception
    {
        public CertificateSubjectNotFoundException(string message) : base(message) {}
    }
}
