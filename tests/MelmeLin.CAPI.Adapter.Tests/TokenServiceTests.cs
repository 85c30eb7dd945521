/*
 * Checks three things on a machine with pcscd but no reader. First, the real TokenService lists no
 * tokens. Second, its admin-key response generator matches a 3DES computation done with .NET.
 * Third, the stub token service reports the token that StubService configures from a one-token XML
 * file in a temporary folder; SoftwareContainerTests also uses that helper.
 */
using System;
using System.IO;
using System.Linq;
using MelmeLin.CAPI.Adapter.SyncStub;
using MelmeLin.Common.Tokens;
using Xunit;

namespace MelmeLin.CAPI.Adapter.Tests
{
    public class TokenServiceTests
    {
        // Rutoken ECP model of Env.TAL.Tests.config, with its applet
        const string ModelId = "7D1C35B2-7C4E-4D2B-8E57-2F3C2A9C0E11";
        const string AppletId = "62FCB7BC-C125-4488-B409-0F21D18848C6";

        [Fact]
        public void NoReaderGivesNoConnectedTokens()
        {
            // pcscd runs without a reader: the real PC/SC path lists nothing
            Assert.Empty(new TokenService().GetConnectedTokens(true));
        }

        [Fact]
        public void AdminResponseComesFromTheAppletsGenerator()
        {
            // JaCarta Laser: the challenge encrypted by 3DES (ECB) under the admin key
            const string laser = "7F258209-7691-4B2C-A5E9-33CFCAE47023", key = "0123456789abcdef01234567";
            // The challenge is eight bytes written as hex; the same bytes are spelled out below
            // for the expected value.
            string response = new TokenService().GenerateResponse("1122334455667788", key, laser);
            using (var des = System.Security.Cryptography.TripleDES.Create())
            {
                // ECB without padding on one 8-byte block gives exactly one 8-byte block back.
                des.Mode = System.Security.Cryptography.CipherMode.ECB; des.Padding = System.Security.Cryptography.PaddingMode.None;
                // The 24 characters of the key become its 24 bytes as UTF-8. The IV is null
                // because ECB uses none.
                byte[] expected = des.CreateEncryptor(System.Text.Encoding.UTF8.GetBytes(key), null)
                    .TransformFinalBlock(new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 }, 0, 8);
                // BitConverter writes dash-separated uppercase hex, so removing the dashes gives
                // the form the response must match, case included.
                Assert.Equal(BitConverter.ToString(expected).Replace("-", ""), response);
            }
            // An applet id that matches no configured applet makes GenerateResponse throw.
            Assert.ThrowsAny<Exception>(() => new TokenService().GenerateResponse("1122334455667788", key, Guid.NewGuid().ToString()));
        }

        // the stub token service over a configuration of one token
        internal static TokenServiceStub StubService()
        {
            // A Guid-named folder per call keeps separate calls from reading each other's
            // configuration.
            string dir = Path.Combine(Path.GetTempPath(), "stub-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The file configures one token "0102" of ModelId with one applet labelled "user"; the
            // test below expects exactly these values back.
            File.WriteAllText(Path.Combine(dir, TokenServiceStub.czConfigName),
                "<TokenServiceStubConfig><TokenConfigs><TokenConfig><TokenParams TokenId=\"0102\" ModelId=\"" + ModelId + "\" />" +
                "<Applets><AppletParams AppletId=\"" + AppletId + "\" Label=\"user\" SerialNumber=\"0102\" Version=\"1.0\" /></Applets>" +
                "</TokenConfig></TokenConfigs></TokenServiceStubConfig>");
            string saved = Environment.CurrentDirectory;
            // The constructor reads czConfigName from the current directory, which is switched
            // only for construction and restored in finally even if the constructor throws.
            Environment.CurrentDirectory = dir;
            TokenServiceStub service;
            try { service = new TokenServiceStub(); }
            finally { Environment.CurrentDirectory = saved; }
            return service;
        }

        [Fact]
        public void StubServiceGivesConfiguredTokensWithModelsAndApplets()
        {
            TokenServiceStub service = StubService();
            IPhysicalToken token = Assert.Single(service.GetConnectedTokens());
            Assert.Equal("0102", token.TokenId);
            // The configuration names no reader, so this is the name the stub gives the first
            // token itself.
            Assert.Equal("StubReader0", token.ReaderName);
            Assert.Equal(ModelId, token.ModelId);
            Assert.Equal("user", Assert.Single(token.Applets).Label);
            Assert.Contains(service.GetTokenModels(), m => m.Id == ModelId);
            Assert.Contains(service.GetSupportedApplets(), a => a.Id == AppletId);
        }
    }
}
