using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Aladdin.CAPI.GUI;
using Xunit;

namespace Aladdin.CAPI.COM.Tests
{
    // 011's jobs as a COM host calls them: through IEntry/IFactory, on PKCS#12 containers the tests make
    public class EntryTests : IDisposable
    {
        const string Password = "pass";
        static readonly string Config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aladdin.CAPI.Store.config");

        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "com-" + Guid.NewGuid().ToString("N"))).FullName;
        readonly IFactory factory = new Entry().CreateFactory(1033, Config);

        public void Dispose() { Directory.Delete(dir, true); }

        // a key pair with a self-signed certificate in a new PKCS#12 file, as the container tool makes it
        string Container(string subject)
        {
            string file = Path.Combine(dir, subject + ".pfx");
            ICryptoEnvironment environment = ((Factory)factory).Environment;
            ProviderStore store = new PKCS12.Provider(environment.Factories).GetStore(file);
            ContainerUtils.GenerateKeyPair(environment, store.GetContainerInfo(file), new PasswordAuthentication(Password),
                "1.2.840.113549.1.1.1", CAPI.KeyUsage.digitalSignature | CAPI.KeyUsage.keyEncipherment, KeyFlags.None,
                PKI.EncodeDistinguishedName("CN=" + subject), DateTime.Now, DateTime.Now.AddYears(1));
            return file;
        }

        static string Base64(string text) { return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text)); }

        // the example: environment, certificates of the container's folder, the key picked in the dialog, sign, verify
        [Fact]
        public void ExampleSignsWithTheKeyPickedInTheDialog()
        {
            string file = Container("Example" + Guid.NewGuid().ToString("N"));
            string subject = "CN=" + Path.GetFileNameWithoutExtension(file);
            StringWriter output = new StringWriter(); int result = 0; string[] listed = null;

            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    CertificatesDialog dialog = Application.OpenForms.OfType<CertificatesDialog>().FirstOrDefault(f => f.Visible);
                    if (dialog == null) return;
                    ListView list = (ListView)dialog.Controls.Find("listCertificates", true).Single();
                    listed = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    ListViewItem item = list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == subject);
                    if (item != null) item.Selected = true;
                    timer.Stop(); ((Button)dialog.AcceptButton).PerformClick();
                };
                timer.Start();
                TextWriter console = Console.Out; Console.SetOut(output);
                try { result = Example.Main(new[] { Config, file, Password, "signed text" }); }
                finally { Console.SetOut(console); timer.Dispose(); }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start(); Assert.True(thread.Join(TimeSpan.FromMinutes(2)));

            Assert.True(result == 0, output.ToString());
            Assert.Contains(subject, listed);
            Assert.Contains("certificate: " + subject, output.ToString());
            Assert.Contains("key: PKCS12 Cryptographic Provider", output.ToString());
            Assert.Contains("verified: signed text", output.ToString());
        }

        // encrypt to a certificate, decrypt with its key (decoded from the key's encoding), find the addressed key
        [Fact]
        public void EncryptedToACertificateDecryptsWithItsKey()
        {
            IPrivateKey other = factory.DecodePrivateKey(KeyEncoding(Container("Other")));
            IPrivateKey key = factory.DecodePrivateKey(KeyEncoding(Container("Recipient")));
            key.Password = Password;

            string encrypted = key.Certificate.Encrypt(Base64("one") + "," + Base64("two"));
            Assert.Equal(Base64("one") + "," + Base64("two"), key.Decrypt(encrypted, false));

            Assert.Equal(1, factory.FindPrivateKey(encrypted.Split(',')[0], new[] { other, key }));
            Assert.Equal(-1, factory.FindPrivateKey(encrypted.Split(',')[0], new[] { other }));

            // the other key can't open it
            other.Password = Password;
            Assert.ThrowsAny<Exception>(() => other.Decrypt(encrypted, false));
        }

        // signed data verifies only with the signer's certificate; the signer is found among keys
        [Fact]
        public void SignatureVerifiesWithTheSignersCertificateOnly()
        {
            IPrivateKey other = factory.DecodePrivateKey(KeyEncoding(Container("Other")));
            IPrivateKey key = factory.DecodePrivateKey(KeyEncoding(Container("Signer")));
            key.Password = Password;

            string signed = key.SignData(Base64("data"), false);
            Assert.Equal(Base64("data"), factory.DecodeCertificate(key.Certificate.Encode()).VerifySign(signed));
            Assert.Equal(1, factory.FindPrivateKey(signed, new[] { other, key }));
            Assert.ThrowsAny<Exception>(() => other.Certificate.VerifySign(signed));

            // an empty first message keeps its place among several
            string empty = "," + Base64("data");
            Assert.Equal(empty, key.Certificate.VerifySign(key.SignData(empty, false)));

        }

        // with GUI false and no password given, no PIN dialog comes up: the call fails instead
        [Fact]
        public void NoPasswordWithoutGuiFailsWithoutDialog()
        {
            // a container whose password no earlier open has left in the process's password cache
            string file = Container("Silent"), moved = Path.Combine(dir, "Moved.pfx"), encoding = KeyEncoding(file);
            File.Move(file, moved);
            IPrivateKey key = factory.DecodePrivateKey(encoding.Replace(file, moved));
            string encrypted = key.Certificate.Encrypt(Base64("one"));
            bool shown = false; Exception decrypt = null, sign = null;

            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    PinDialog dialog = Application.OpenForms.OfType<PinDialog>().FirstOrDefault(f => f.Visible);
                    if (dialog != null) { shown = true; ((Button)dialog.CancelButton).PerformClick(); }
                };
                timer.Start();
                try { key.Decrypt(encrypted, false); } catch (Exception e) { decrypt = e; }
                try { key.SignData(Base64("data"), false); } catch (Exception e) { sign = e; }
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start(); Assert.True(thread.Join(TimeSpan.FromMinutes(2)));

            Assert.False(shown);
            Assert.IsType<UnauthorizedAccessException>(decrypt); Assert.IsType<UnauthorizedAccessException>(sign);
        }

        // the key's encoding (provider, container, certificate), read back from the certificates of the folder
        string KeyEncoding(string file)
        {
            ICertificate certificate = factory.EnumerateCertificates(dir, KeyUsage.none)
                .Single(c => c.Subject == "CN=" + Path.GetFileNameWithoutExtension(file));
            return "PKCS12," + file + "," + certificate.Encode();
        }
    }
}
