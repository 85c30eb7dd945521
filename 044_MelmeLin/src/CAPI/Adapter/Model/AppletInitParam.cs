/*
 * Plain settable record for one applet initialization parameter: its id, description, current and
 * default value, integer bounds and type name.
 */
using MelmeLin.Common.Tokens;

namespace MelmeLin.CAPI.Adapter.Model
{
    internal class AppletInitParam : IAppletInitParam
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string Value { get; set; }
        public string DefaultValue { get; set; }
        public int Min { get; set; }
        public int Max { get; set; }
        public string ParamType { get; set; }
    }
}
