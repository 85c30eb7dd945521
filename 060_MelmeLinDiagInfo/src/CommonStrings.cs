/*
 * Holds fixed English text for the diagnostics tool: short folder names for each collection step,
 * and product configuration labels in x64 and x86 variants. Unlike the localized resource classes,
 * these values do not change with the UI culture.
 */
namespace MelmeLin.DiagInfo
{
    public static class CommonStrings
    {
        /// <summary>
        /// Folder names for the individual steps; as plain literals they stay the same whatever
        /// culture is set.
        /// </summary>
        public static string RegistryDiagStep_StepDirName = "Registry";
        public static string LogDiagStep_StepDirName = "Log";
        public static string FileInfoDiagStep_StepDirName = "FileInfo";
        public static string EventLogDiagStep_StepDirName = "EventLog";
        public static string ConfigFilesDiagStep_StepDirName = "Config";

        /// <summary>
        /// Each product label appears twice, once for each bitness suffix.
        /// </summary>
        public static string DiagInfoWizard_Server_Config64_Description = "JMS Server x64";
        public static string DiagInfoWizard_Server_Config86_Description = "JMS Server x86";
        public static string DiagInfoWizard_Admin_Config64_Description = "JMS Admin x64";
        public static string DiagInfoWizard_Admin_Config86_Description = "JMS Admin x86";
        public static string DiagInfoWizard_Client_Config64_Description = "JMS Client x64";
        public static string DiagInfoWizard_Client_Config86_Description = "JMS Client x86";
        public static string DiagInfoWizard_Reports_Config86_Description = "JRS x86";
        public static string DiagInfoWizard_Reports_Config64_Description = "JRS x64";
        public static string DiagInfoWizard_JDS_Config86_Description = "JDS x86";
        public static string DiagInfoWizard_JDS_Config64_Description = "JDS x64";
        public static string DiagInfoWizard_JWM_Config86_Description = "JWM x86";
        public static string DiagInfoWizard_JWM_Config64_Description = "JWM x64";
        public static string DiagInfoWizard_JAS_Server_Config64_Description = "JAS Server x64";
        public static string DiagInfoWizard_JAS_Server_Config86_Description = "JAS Server x86";
    }
}
