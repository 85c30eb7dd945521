using System;
using System.IO;
using System.Linq;
using Aladdin.CAPI.Environment;
using Xunit;

namespace Aladdin.CAPI.SCard.Applets.Tests
{
    // 040 JaCarta Flash2 as Env.TAL.config names it; the JaCarta module jcPKCS11-2.dll is absent
    public class SFTests
    {
        static IAppletProvider Provider()
        {
            return TALEnvironment.Instance.AppletProviders.Single(p =>
                p.SupportedApplets.Any(a => a.Id == new Guid("4D181CB8-35A4-4A6B-862A-58B836E67D5C")));
        }

        [Fact]
        public void ProviderFromConfigListsItsAppletAndFormatParameters()
        {
            IAppletDescription applet = Assert.Single(Provider().SupportedApplets);
            Assert.Equal("JaCarta Flash2", applet.DisplayName(null));
            FormatParams format = applet.GetFormatParams();
            Assert.Equal("JaCarta SF GOST", format["label"].DefaultValue);
            Assert.Equal(AppletFormatParamType.Int, format["nsdSize"].ParamType);
        }

        // without the module the environment check reports it, no service is offered, and no
        // reader is searched for the applet
        [Fact]
        public void WithoutModuleNoServicesAndNoApplet()
        {
            IAppletDescription applet = Assert.Single(Provider().SupportedApplets);
            Assert.Equal(EnviromentIssueType.PKCS11LoadFailed, Assert.Single(applet.checkEnviroment()).IssueType);
            Assert.Empty(applet.AvailableServices);
            Assert.Throws<FileNotFoundException>(() => Provider().GetSCardApplets(new FakeCard()));
        }
    }
}
