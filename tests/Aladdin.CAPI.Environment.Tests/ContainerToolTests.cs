/*
 * Runs the console container tool as a separate process under mono, from
 * CryptoEnvironmentTests.Folder, with the shipped store config. Each command is checked on a fresh
 * PKCS#12 file: generate, read and write the certificate, make a request, delete. Output files are
 * checked by decoding them, and exit codes are compared with 0 or Failure.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Aladdin.CAPI.Environment.Tests
{
    // 012: each command of the console container tool, run as the program over the shipped config
    public class ContainerToolTests
    {
        const int Failure = 255; // -1 as the exit status of a process

        /// <summary>
        /// Quotes every argument so that subjects such as CN=Tool and paths with spaces reach the
        /// tool whole. Standard output is captured for the assertion message; standard error is not
        /// redirected.
        /// </summary>
        static int Run(out string output, params string[] args)
        {
            string exe = Path.Combine(CryptoEnvironmentTests.Folder, "Aladdin.CAPI.ContainerTool.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
                { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = CryptoEnvironmentTests.Folder };
            using (Process process = Process.Start(info))
            {
                output = process.StandardOutput.ReadToEnd(); process.WaitForExit(); return process.ExitCode;
            }
        }
        /// <summary>
        /// Each call gives a new name built from a GUID in its 32-digit "N" form, so tests do not
        /// share files.
        /// </summary>
        static string Temp(string extension) { return Path.Combine(Path.GetTempPath(), "tool-" + Guid.NewGuid().ToString("N") + extension); }

        [Fact]
        public void EveryCommandRunsOnAContainer()
        {
            string env = CryptoEnvironmentTests.StoreConfig, container = Temp(".pfx"), cert = Temp(".cer"), req = Temp(".p10"), output;

            Assert.True(0 == Run(out output, "-gen", env, "PKCS12", container, "pass", "1.2.840.113549.1.1.1", "digitalSignature", "CN=Tool"), output);
            Assert.True(File.Exists(container));

            Assert.True(0 == Run(out output, "-readcert", env, "PKCS12", container, "digitalSignature", cert), output);
            var certificate = new Certificate(File.ReadAllBytes(cert), new Factories(ANSI.Factory.Instance));
            Assert.Equal("CN=Tool", certificate.SubjectName);

            Assert.True(0 == Run(out output, "-writecert", env, "PKCS12", container, "pass", cert), output);

            Assert.True(0 == Run(out output, "-certreq", env, "PKCS12", container, "pass", "digitalSignature", req), output);
            // The request made from the container must carry the same public key as the
            // certificate read out earlier.
            Assert.Equal(certificate.PublicKeyInfo.Encoded, new CertificateRequest(File.ReadAllBytes(req)).PublicKeyInfo.Encoded);

            Assert.True(0 == Run(out output, "-del", env, "PKCS12", container, "pass"), output);
            // -del removes the container file itself.
            Assert.False(File.Exists(container));
        }

        [Fact]
        public void UsageAndFailuresReturnMinusOne()
        {
            string output;
            // With no arguments the tool prints its usage line and exits with Failure.
            Assert.Equal(Failure, Run(out output));
            Assert.Contains("args: -gen environment provider container password oid usage subject", output);

            // a wrong password on an existing container fails in the code and is reported
            string container = Temp(".pfx");
            Assert.Equal(0, Run(out output, "-gen", CryptoEnvironmentTests.StoreConfig, "PKCS12", container, "pass", "1.2.840.113549.1.1.1", "digitalSignature", "CN=Tool"));
            Assert.Equal(Failure, Run(out output, "-certreq", CryptoEnvironmentTests.StoreConfig, "PKCS12", container, "wrong", "digitalSignature", Temp(".p10")));
        }
    }
}
