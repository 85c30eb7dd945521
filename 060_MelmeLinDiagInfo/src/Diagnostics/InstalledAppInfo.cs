/*
 * Holds what the installer reported for one matched product, plus the config it matched; XML
 * serialization skips that config.
 */
using System.Xml.Serialization;
using MelmeLin.DiagInfo.Diagnostics.Interfaces;

namespace MelmeLin.DiagInfo.Diagnostics
{
    public class InstalledAppInfo
    {
        public string Name { get; set; }
        public string InstalledPath { get; set; }
        public string VersionString { get; set; }

        [XmlIgnore]
        public DiagAppConfig DiagAppConfig { get; set; }
    }
}
