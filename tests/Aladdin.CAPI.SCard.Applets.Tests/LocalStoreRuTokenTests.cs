using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aladdin.CAPI.Environment;
using Xunit;

namespace Aladdin.CAPI.SCard.Applets.Tests
{
    // a reader the test names, holding the card it is given; it answers no command
    class Reader : IReaderSession, IReader, ICard
    {
        readonly bool card;
        public Reader(string name, bool card) { Name = name; this.card = card; }
        public string Name { get; private set; }
        IReader IReaderSession.Reader { get { return this; } }
        IReader ICard.Reader { get { return this; } }
        public ICardType Type { get { return null; } }
        public ICard GetCard() { return card ? this : null; }
        public void Lock() {} public void Unlock() {} public bool IsLocked() { return false; }
        public byte[] SendControl(int code, byte[] data, int max) { throw new NotSupportedException(); }
        public byte[] SendCommand(byte[] data, int max) { throw new IOException(); }
    }

    // 033 LocalStore, 036 eToken PRO / PRO Java, 038 RuToken ECP, 039 RuToken S as Env.TAL.config names them
    public class LocalStoreRuTokenTests
    {
        const string Local = "1245AAFB-1859-56A1-34D9-1D7D77AAAEEA", Ecp = "62FCB7BC-C125-4488-B409-0F21D18848C6",
            RtS = "3C8E1A52-5E0B-4E2B-9B1D-6F2A4C7D8E15", Pro = "4376D672-750E-4EE0-89C3-41EE2F58E296";

        static IAppletProvider Provider(string id)
        {
            return TALEnvironment.Instance.AppletProviders.Single(p => p.SupportedApplets.Any(a => a.Id == new Guid(id)));
        }

        [Theory]
        [InlineData(Local, "LocalStore")]
        [InlineData(Ecp, "Rutoken ECP")]
        [InlineData(RtS, "Rutoken S")]
        [InlineData(Pro, "eToken PRO")]
        [InlineData("DDF0C439-B4DB-4FE3-A876-D62474FC2C7B", "eToken PRO Java")]
        public void ProviderFromConfigListsItsApplet(string id, string name)
        {
            IAppletDescription applet = Assert.Single(Provider(id).SupportedApplets, a => a.Id == new Guid(id));
            Assert.Equal(name, applet.DisplayName(null));
            Assert.Empty(applet.SupportedProviders);
        }

        // the software applet is offered by the environment for a reader without a card only;
        // it has no services and nothing to format
        [Fact]
        public void LocalStoreForReaderWithoutCard()
        {
            IApplet applet = Assert.Single(TALEnvironment.Instance.TokenServices.GetSCardApplets(new Reader("Reader 0", false)),
                a => a.Description.Id == new Guid(Local));
            Assert.Equal("LocalStore", applet.Description.DisplayName(null));
            Assert.Empty(applet.Description.AvailableServices);
            Assert.Empty(applet.Description.checkEnviroment());
            Assert.Null(applet.GetAppletService(typeof(IAppletInfo)));
            Assert.Throws<ArgumentException>(() => applet.Description.GetFormatParams()["label"]);

            Assert.DoesNotContain(TALEnvironment.Instance.TokenServices.GetSCardApplets(new Reader("Reader 0", true)),
                a => a.Description.Id == new Guid(Local));
        }

        // RuToken applets are found by the reader's name
        [Theory]
        [InlineData("Belromex Rutoken ECP 0", Ecp)]
        [InlineData("Belromex Rutoken S 0", RtS)]
        public void RuTokenAppletByReaderName(string reader, string id)
        {
            IApplet applet = Assert.Single(TALEnvironment.Instance.TokenServices.GetSCardApplets(new Reader(reader, true)),
                a => a.Description.Id != new Guid(Local));
            Assert.Equal(new Guid(id), applet.Description.Id);
            Assert.Empty(Provider(id).GetSCardApplets(new Reader("Reader 0", true)));
        }

        // rtPKCS11ECP.dll is SoftHSM2 here (standard calls): no token in the reader's slot, so the
        // format reports the failed slot search and info finds no slot; rtPKCS11.dll is absent
        [Fact]
        public void RuTokenWithoutTokenOrModule()
        {
            string folder = Path.Combine(Path.GetTempPath(), "rt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "softhsm2.conf"), "directories.tokendir = " + folder + "\nlog.level = ERROR\n");
            System.Environment.SetEnvironmentVariable("SOFTHSM2_CONF", Path.Combine(folder, "softhsm2.conf"));

            IApplet ecp = Assert.Single(Provider(Ecp).GetSCardApplets(new Reader("Belromex Rutoken ECP 0", true)));
            Assert.Empty(ecp.Description.checkEnviroment());
            Assert.Equal(3, ecp.Description.AvailableServices.Length);
            List<string> steps = new List<string>();
            ((IAppletFormat)ecp.GetAppletService(typeof(IAppletFormat))).Execute(ecp.Description.GetFormatParams(),
                (session, ok, text) => steps.Add(ok + " " + text));
            Assert.Equal(new[] { "True Search slot id by reader name", "False E_COULD_NOT_FIND_SLOT_BY_READER_NAME" }, steps);
            // the format service listed among the available services has neither the reader session
            // nor the environment: its format fails, and the caller is told so
            steps.Clear();
            Assert.Single(ecp.Description.AvailableServices.OfType<IAppletFormat>()).Execute(ecp.Description.GetFormatParams(),
                (session, ok, text) => steps.Add(ok + " " + text));
            Assert.StartsWith("False ", Assert.Single(steps));
            Assert.Throws<ObjectNotFoundException>(() => ((IAppletInfo)ecp.GetAppletService(typeof(IAppletInfo))).label());

            IApplet s = Assert.Single(Provider(RtS).GetSCardApplets(new Reader("Belromex Rutoken S 0", true)));
            Assert.Equal(EnviromentIssueType.PKCS11LoadFailed, Assert.Single(s.Description.checkEnviroment()).IssueType);
            Assert.Empty(s.Description.AvailableServices);
        }

        // eToken PRO / PRO Java: etPKCS11 is absent, and the JaCarta module (absent, or SoftHSM2
        // here) has no slot of the applets for the reader
        [Fact]
        public void ProWithoutToken()
        {
            Assert.Empty(Provider(Pro).GetSCardApplets(new Reader("Reader 0", true)));
        }
    }
}
