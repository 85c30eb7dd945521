/*
 * Describes one application to diagnose: the product code used to find it among installed
 * products, a description that names its output folder, and the registry, event log, file and log
 * settings to collect.
 */
namespace MelmeLin.DiagInfo.Diagnostics.Interfaces
{
    public class EventLogConfig
    {
        public string LogName { get; set; }
        public string Query { get; set; }
    }

    public class LogConfig
    {
        public string XmlConfig { get; set; }
        public string XPath { get; set; }
        public string Default { get; set; }
    }

    public class DiagAppConfig
    {
        public string Description;
        public string ProductCode;
        public EventLogConfig[] EventLogs;
        public string[] Registry;
        public string[] ConfigFiles;
        public string[] Logs;
        public LogConfig[] CustomLogConfigs;
        public string[] AdditionalDirectories;
    }
}
