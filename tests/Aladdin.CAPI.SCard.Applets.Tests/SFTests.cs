using System;
using System.IO;
using System.Linq;
using Aladdin.CAPI.Environment;
using Xunit;

namespace Aladdin.CAPI.SCard.Applets.Tests
{
    // 040 JaCarta Flash2 as Env.TAL.config names it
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

        // on a reader without the token: the JaCarta module's slot cache has no slot of the applet
        // for it (SoftHSM2 as the module), or the module itself is absent
        [Fact]
        public void NoAppletOnReaderWithoutToken()
        {
            Exception e = Record.Exception(() => Assert.Empty(Provider().GetSCardApplets(new Reader("Reader 0", true))));
            if (e != null)
            {
                Assert.IsType<FileNotFoundException>(e);
                Assert.Equal(EnviromentIssueType.PKCS11LoadFailed, Assert.Single(Assert.Single(Provider().SupportedApplets).checkEnviroment()).IssueType);
            }
        }
    }
}
