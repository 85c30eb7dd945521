/*
 * Builds a real signed CRL with openssl in a fresh temp folder and checks the reasons
 * CryptoService reads from it. The CA database lists three revoked serials with different reason
 * entries. The test expects each serial paired with the reason name the service maps it to. It
 * needs sh and openssl on the path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MelmeLin.Common.Crypto;
using Xunit;

namespace MelmeLin.CryptoCore.Tests
{
    public class RevocationTests
    {
        // a CA's CRL with reason codes, wrapped in a PKCS#7 SignedData by openssl
        static byte[] SignedCrl()
        {
            // A unique folder keeps runs from sharing CA files.
            string dir = Path.Combine(Path.GetTempPath(), "crl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Just enough CA configuration for openssl ca -gencrl: the database, CRL number file,
            // digest and CRL lifetime.
            File.WriteAllText(Path.Combine(dir, "ca.cnf"), "[ca]\ndefault_ca = c\n[c]\ndatabase = index.txt\ncrlnumber = crlnumber\ndefault_md = sha256\ndefault_crl_days = 1\n");
            // Three revoked entries: 0A with keyCompromise, 0B with certificateHold, and 0C with
            // no reason.
            File.WriteAllText(Path.Combine(dir, "index.txt"), "R\t300101000000Z\t240101000000Z,keyCompromise\t0A\tunknown\t/CN=a\n" +
                "R\t300101000000Z\t240101000000Z,certificateHold\t0B\tunknown\t/CN=b\nR\t300101000000Z\t240101000000Z\t0C\tunknown\t/CN=c\n");
            File.WriteAllText(Path.Combine(dir, "crlnumber"), "01\n");
            // With -e, sh stops at the first failing command. The chain creates a throwaway CA,
            // generates the CRL, and wraps it as DER PKCS#7.
            var start = new ProcessStartInfo("sh", "-e -c \"openssl req -x509 -newkey rsa:1024 -nodes -keyout ca.key -out ca.pem -subj /CN=CA -days 1" +
                " && openssl ca -gencrl -config ca.cnf -keyfile ca.key -cert ca.pem -out crl.pem && openssl crl2pkcs7 -in crl.pem -outform DER -out crl.p7b\"")
                { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                // Standard error is drained before waiting, so a full pipe cannot stall openssl.
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
            return File.ReadAllBytes(Path.Combine(dir, "crl.p7b"));
        }

        [Fact]
        public void RevocationReasonsComeFromTheSignedCrl()
        {
            CertificateRevocationInfo[] list = CryptoService.GetRevocationListFromSignedData(SignedCrl());
            // keyCompromise maps to KeyCompromise, certificateHold to Hold, and a missing reason
            // to Unspecified, in database order.
            Assert.Equal(new[] { "0A:KeyCompromise", "0B:Hold", "0C:Unspecified" }, list.Select(r => r.SerialNumber + ":" + r.Reason));
        }
    }
}
