/*
 * Processes PFX files one at a time and raises ImportAction once per file with its outcome, so one
 * bad file never stops the rest. ImportFile checks, in order, that the file exists, that the token
 * object is a certificate object, and that the PFX holds a keyed certificate whose thumbprint
 * matches the object. It then checks that the object has no key backup yet. Only after all four
 * checks are the raw file bytes and the password sent to the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using log4net;

namespace MelmeLin.Common.UI.Wizards.CertificateBackupImport.Engine
{
    /// <summary>
    /// Imports the key backup of a certificate object from PFX files: the certificate with a private
    /// key in the file must be the certificate of the object; the file is handed to the server with
    /// its password. Each file's outcome is reported through ImportAction.
    /// </summary>
    public class CertificateBackupImporterPfx
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CertificateBackupImporterPfx));

        public event EventHandler<ImportEventArgs> ImportAction;

        public void Import(string[] pfxFileNames, string password, IIntegrationManagerProxy proxy, TokenObject tokenObject)
        {
            // pfxFileNames must not be null; an empty array raises no events.
            foreach (var fileName in pfxFileNames)
            {
                var args = new ImportEventArgs { SourceCertDescr = fileName };
                try
                {
                    // A token object that is not a CertificateObject becomes null here and is
                    // reported as TokenNotFound.
                    ImportFile(fileName, password, proxy, tokenObject as CertificateObject, args);
                }
                catch (Exception ex)
                {
                    // A wrong password, an unreadable file or a server failure ends up here and is
                    // reported as Error, together with the exception.
                    Logger.Error("Error on import of " + fileName, ex);
                    args.EventType = ImportEventType.Error;
                    args.Exception = ex;
                }
                OnImportAction(args);
            }
        }

        private static void ImportFile(string fileName, string password, IIntegrationManagerProxy proxy, CertificateObject certificateObject, ImportEventArgs args)
        {
            if (!File.Exists(fileName))
            {
                args.EventType = ImportEventType.ArchiveNotFound;
                return;
            }
            if (certificateObject == null)
            {
                args.EventType = ImportEventType.TokenNotFound;
                return;
            }
            var data = File.ReadAllBytes(fileName);
            var certificates = new X509Certificate2Collection();
            certificates.Import(data, password, X509KeyStorageFlags.Exportable);
            // Only the first certificate that has a private key is compared. For example, in a PFX
            // holding a CA certificate and a user certificate with its key, the user certificate
            // is the one matched.
            var certificate = certificates.Cast<X509Certificate2>().FirstOrDefault(c => c.HasPrivateKey);
            if (certificate == null || !string.Equals(certificate.Thumbprint, certificateObject.Thumbprint, StringComparison.OrdinalIgnoreCase))
            {
                args.EventType = ImportEventType.CertificateNotFound;
                return;
            }
            // Thumbprint and object id are set before the duplicate check, so AlreadyExists events
            // carry them too.
            args.Thumbprint = certificate.Thumbprint;
            args.CertificateObjectId = certificateObject.Id;
            if (certificateObject.KeysBackupSecureId != null)
            {
                args.EventType = ImportEventType.AlreadyExists;
                return;
            }
            proxy.Instance.ImportCertificateObjectBackup(certificateObject.Id, data, password);
            args.EventType = ImportEventType.Imported;
        }

        private void OnImportAction(ImportEventArgs args)
        {
            if (ImportAction != null)
                ImportAction(this, args);
        }
    }
}
