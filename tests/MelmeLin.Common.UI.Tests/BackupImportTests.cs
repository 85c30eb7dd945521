/*
 * Tests the PFX backup import wizard against a fake integration manager, using a certificate and
 * PFX made with openssl in a temporary directory. The Import helper moves through the pages: file
 * name, then password, then finish. It returns the finish page's text. The test imports the backup
 * for the object whose certificate body matches and checks the arguments sent to the server. A
 * second object with no matching certificate must fail with the not-found text, and the server
 * must not be called.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards;
using MelmeLin.Common.UI.Wizards.CertificateBackupImport;
using MelmeLin.Interfaces;
using Xunit;

namespace MelmeLin.Common.UI.Tests
{
    public class BackupImportTests
    {
        private static void OpenSsl(string dir, string args)
        {
            // openssl must exit with 0; any other code fails the test before the wizard runs.
            using (var p = Process.Start(new ProcessStartInfo("openssl", args) { WorkingDirectory = dir, UseShellExecute = false }))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>Runs the wizard on the file and password for the certificate object; returns the finish page's text.</summary>
        private static string Import(string pfx, string password, CertificateObject certificateObject, Fake<IIntegrationManager> server)
        {
            // The proxy fake's Instance getter returns the server fake, so the wizard's calls land
            // on it.
            var proxy = new Fake<IIntegrationManagerProxy>().On("get_Instance", a => server.Object).Object;
            CertificateBackupImportPfxWizard wizard = null;
            Ui.Run(() => wizard = new CertificateBackupImportPfxWizard(proxy, certificateObject));
            Ui.WaitForm(f => f == wizard);
            Ui.Do(wizard, () => wizard.NextPage());
            // The file name is set after the first step and the password after the second; the
            // last two steps lead to the finish page, which is awaited.
            Ui.Do(wizard, () => Ui.Find(wizard, "textBoxFileName").Text = pfx);
            Ui.Do(wizard, () => wizard.NextPage());
            Ui.Do(wizard, () => Ui.Find(wizard, "textBoxPassword").Text = password);
            // The layout is checked while the password page is shown.
            Ui.AssertLaidOut(wizard);
            Ui.Do(wizard, () => wizard.NextPage());
            Ui.Do(wizard, () => wizard.NextPage());
            Ui.WaitFor(wizard, () => Ui.All(wizard).OfType<OperationFinishPage>().Any(p => p.Visible));
            string text = Ui.On(wizard, () => Ui.Find(wizard, "labelCompletedText").Text);
            Ui.Do(wizard, () => wizard.Close());
            return text;
        }

        [Fact]
        public void PfxWizard_ImportsTheBackupOfItsCertificate_AndRefusesAnotherOne()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pfx-" + Guid.NewGuid())).FullName;
            try
            {
                OpenSsl(dir, "req -x509 -newkey rsa:1024 -nodes -keyout key.pem -out cert.pem -subj /CN=backup -days 2");
                // The key and certificate are encrypted with 3DES and SHA-1 and the MAC uses
                // SHA-1, all chosen explicitly rather than left to openssl's defaults.
                OpenSsl(dir, "pkcs12 -export -in cert.pem -inkey key.pem -out backup.pfx -passout pass:secret -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
                string pfx = Path.Combine(dir, "backup.pfx");
                var certificate = new X509Certificate2(Path.Combine(dir, "cert.pem"));
                object[] imported = null;
                // The fake stores the arguments of each import call, so the test can check the id,
                // the file bytes and the password.
                var server = new Fake<IIntegrationManager>().On("ImportCertificateObjectBackup", a => imported = a);

                // The object's CertBody is the same certificate that is in the PFX, so the import
                // goes through.
                string text = Import(pfx, "secret", new CertificateObject { Id = 7, CertBody = certificate.RawData }, server);
                Assert.Equal(Messages.CertificateBackupImportWizard_FinishDescr, text);
                Assert.Equal(7, imported[0]);
                Assert.Equal(File.ReadAllBytes(pfx), (byte[])imported[1]);
                Assert.Equal("secret", imported[2]);

                imported = null;
                // This object carries only a thumbprint and no body, so the wizard must report the
                // certificate as not found without calling the server.
                text = Import(pfx, "secret", new CertificateObject { Id = 8, Thumbprint = "00" }, server);
                Assert.Equal(Resources.ImportEventType_CertificateNotFound + ".", text);
                Assert.Null(imported);
            }
            finally
            {
                // Removes the generated key, certificate and PFX, whether or not the test passed.
                Directory.Delete(dir, true);
            }
        }
    }
}
