/*
 * Describes a kind of applet: its ids and names, environment issues, init parameters, capabilities
 * and providers. The constructor starts InitParams as an empty array, so that property is non-null
 * by default, while the other arrays start null.
 */
using MelmeLin.Common.Tokens;
using System;

namespace MelmeLin.CAPI.Adapter.Model
{
    internal class AppletType : IAppletTypeExt
    {
        public AppletType()
        {
            InitParams = new IAppletInitParam[0];
        }
        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string[] EnvironmentIssues { get; set; }
        public IAppletInitParam[] InitParams { get; set; }
        public Capability Capabilities { get; set; }
        public IProvider[] AvailableProviders { get; set; }
        public String[] SupportedProviders { get; set; }
    }
}
