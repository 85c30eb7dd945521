/*
 * Loads a token configuration written to a temporary file and checks what TokenEnvironment reports
 * for one applet: its providers, their priorities, algorithms and limits. It also checks that a
 * second applet with the same id is refused.
 */
using System;
using System.IO;
using Xunit;

namespace Aladdin.CAPI.Environment.Tests
{
    // The token side: applets, their providers and priorities from a token section.
    public class TokenEnvironmentTests
    {
        /// <summary>
        /// Every applet built by Applet gets this id, so two applets in one config always clash.
        /// </summary>
        static readonly Guid Id = new Guid("7F258209-7691-4B2C-A5E9-33CFCAE47023");

        static string Config(string applets)
        {
            string path = Path.Combine(Path.GetTempPath(), "token-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(path, "<configuration><configSections><section name=\"token\" " +
                "type=\"Aladdin.CAPI.Environment.TokenSection, Aladdin.CAPI.Environment\" /></configSections>" +
                "<token><applets>" + applets + "</applets></token></configuration>");
            return path;
        }
        /// <summary>
        /// CSP has priority 2 and the algorithms RSA and DSA; PKCS11 has priority 1 and none. The
        /// containers limit is 10.
        /// </summary>
        static string Applet(string name)
        {
            return "<applet name=\"" + name + "\" displayName=\"PRO_NAME\" id=\"" + Id + "\"><providers>" +
                "<provider name=\"CSP\" appletPriority=\"2\"><algorithms><alg name=\"RSA\" /><alg name=\"DSA\" /></algorithms></provider>" +
                "<provider name=\"PKCS11\" appletPriority=\"1\"><algorithms /></provider>" +
                "</providers><limits><add name=\"containers\" value=\"10\" /></limits></applet>";
        }

        [Fact]
        public void AppletProvidersAndPriorities()
        {
            var environment = new TokenEnvironment(null);
            environment.InitEnvironment(Config(Applet("PRO")));

            // Providers come back in the order of the XML.
            Assert.Equal(new[] { "CSP", "PKCS11" }, environment.GetSupportedProvidersForApplet(Id));
            Assert.Equal(2, environment.GetAppletPriority(Id, "CSP"));
            Assert.Equal(new[] { "RSA", "DSA" }, environment.GetAppletProviderAlgorithms(Id, "CSP"));
            // The limit is read as an unsigned value, hence 10u.
            Assert.Equal(10u, environment.GetAppletConfig(Id).Limits["containers"].Value);
            // A provider that the applet does not list raises ArgumentException.
            Assert.Throws<ArgumentException>(() => environment.GetAppletPriority(Id, "Other"));

            // two applets with one id
            Assert.Throws<AppletProvLoadException>(() => new TokenEnvironment(null).InitEnvironment(Config(Applet("PRO") + Applet("PRO2"))));
        }
    }
}
