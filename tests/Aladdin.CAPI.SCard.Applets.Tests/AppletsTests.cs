using System;
using System.Linq;
using Aladdin.CAPI.Environment;
using Aladdin.CAPI.SCard.PCSC;
using Xunit;

namespace Aladdin.CAPI.SCard.Applets.Tests
{
    public class AppletsTests
    {
        const string Fkc = "40BAE017-D859-43AA-95D9-8D7D77A03EEF";

        // the provider the environment made that lists the applet
        static IAppletProvider Provider(string id)
        {
            return TALEnvironment.Instance.AppletProviders.Single(p => p.SupportedApplets.Any(a => a.Id == new Guid(id)));
        }

        // Env.TAL.config names each provider; the environment creates it and lists its applet
        // with the applet's name from the config
        [Theory]
        [InlineData("60CE6BFD-A1C9-4E34-9371-685829032FEF", "DORSARIO")]
        [InlineData(Fkc, "Cryptotoken FKC")]
        [InlineData("DBBF8885-DBD3-416E-A112-39108869BF0E", "eToken GOST")]
        [InlineData("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD", "JaCarta GOST 2.0")]
        [InlineData("68AC9EA6-C32E-4654-9AD0-751863B3D56B", "JaCarta DS")]
        [InlineData("7F258209-7691-4B2C-A5E9-33CFCAE47023", "JaCarta Laser")]
        public void ProviderFromConfigListsItsApplet(string id, string name)
        {
            IAppletDescription applet = Assert.Single(Provider(id).SupportedApplets);
            Assert.Equal(name, applet.DisplayName(null));
            Assert.Equal(0u, applet.MinOperationAllowebleMemorySpace);
        }

        // Laser: a token whose admin PIN was set at the shortest length the admin PIN takes can
        // be formatted again with that PIN as the current one
        [Fact]
        public void LaserCurrentAdminPinTakesTheShortestAdminPin()
        {
            FormatParams formatParams = Assert.Single(Provider("7F258209-7691-4B2C-A5E9-33CFCAE47023").SupportedApplets).GetFormatParams();
            Assert.Equal(formatParams["soPIN"].Min, formatParams["currentSOPIN"].Min);
        }

        // FKC: found by SELECT of its AID; version and serial from the answer to 80 0A 10 00,
        // a status word other than 9000 is the card's error
        [Fact]
        public void FkcAppletFoundAndItsInfoRead()
        {
            IAppletProvider provider = Provider(Fkc);
            Assert.Empty(provider.GetSCardApplets(new FakeCard("6A82")));

            const string Select = "00A4040008A000000448000801", Info = "0102031122334455667788" + "9000";
            FakeCard card = new FakeCard("9000", "9000", Info, "9000", Info, "9000", "6D00");
            IAppletInfo info = (IAppletInfo)Assert.Single(provider.GetSCardApplets(card)).GetAppletService(typeof(IAppletInfo));
            Assert.Equal("01-02-03", info.softwareVersion());
            Assert.Equal("11-22-33-44-55-66-77-88", info.softwareId());
            Assert.Equal(new[] { Select, Select, "800A1000", Select, "800A1000" }, card.Commands);
            Assert.ThrowsAny<Exception>(() => info.hardwareId());
        }

        // pcscd with no reader attached: pcsc-lite lists none; on a reader without a token the
        // JaCarta providers find no slot for it in the jcPKCS11 module (SoftHSM2 here) and
        // Dorsario's module is absent: no applet (without the service: no context)
        [Fact]
        public void NoTokenOnReaderWithoutOne()
        {
            FakeCard session = new FakeCard();
            try
            {
                Assert.Empty(PCSC.CardSystem.Instance.EnumerateReaders(Scope.Any));
                session.Reader = PCSC.CardSystem.Instance.GetReader("No Such Reader 00 00");
            }
            catch (SCardEstablishContextException e) { Assert.Equal(unchecked((int)0x8010001D), e.ErrorCode); return; }

            foreach (string id in new[] { "DBBF8885-DBD3-416E-A112-39108869BF0E", "F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD",
                "68AC9EA6-C32E-4654-9AD0-751863B3D56B", "7F258209-7691-4B2C-A5E9-33CFCAE47023", "60CE6BFD-A1C9-4E34-9371-685829032FEF" })
                Assert.Empty(Provider(id).GetSCardApplets(session));
            Assert.Empty(session.Commands);
        }

        // services are offered only when the applet's PKCS#11 module loads: Dorsario's is absent,
        // jcPKCS11 (SoftHSM2 here) loads for JaCarta GOST 2.0
        [Fact]
        public void ServicesOnlyWithTheModule()
        {
            IAppletDescription dorsario = Assert.Single(Provider("60CE6BFD-A1C9-4E34-9371-685829032FEF").SupportedApplets);
            Assert.Equal(EnviromentIssueType.PKCS11LoadFailed, Assert.Single(dorsario.checkEnviroment()).IssueType);
            Assert.Empty(dorsario.AvailableServices);

            IAppletDescription gost2 = Assert.Single(Provider("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD").SupportedApplets);
            Assert.Empty(gost2.checkEnviroment());
            Assert.Contains(gost2.AvailableServices, service => service.ServiceType == typeof(IAppletFormat));
        }
    }
}
