/*
 * Builds the diagnostic-collection wizard. A fixed table of per-application collection settings is
 * created and wrapped in a DiagInfoWizardContext, and six pages are registered for interactive
 * use. RunUnattended drives the same context without any pages being shown: it validates two
 * command-line arguments (archive file name, then report file name), fills the context with the
 * installed applications the diagnostic engine reports, and calls the static ExecuteUnattended
 * methods of the progress and save-log pages in that order. Construction order matters, because
 * the designer setup provides the banners the pages copy and the configuration table must exist
 * before the context is built. In unattended mode any exception is logged through log4net and
 * turned into -1, and success returns 0.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using MelmeLin.DiagInfo.Diagnostics.Interfaces;
using MelmeLin.DiagInfo.Localization;
using SYRERIX.WizardFramework;
using log4net;

namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    public partial class DiagInfoWizard : Wizard
    {
        /// <summary>
        /// The application specific diagnostic configurations.
        /// </summary>
        private DiagAppConfig[] _diagAppInfo;

        /// <summary>
        /// A log4net logger keyed by the bare class name from Type.Name rather than the
        /// namespace-qualified name, so logger settings meant for it must use that short name. It
        /// is static, so every wizard instance writes through the same logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DiagInfoWizard).Name);

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagInfoWizard"/> class.
        /// </summary>
        public DiagInfoWizard()
        {
            // Runs first because it applies the resources and sets HorizontalBanner and
            // VerticalBanner, which the page initializers below copy. Pages created before this
            // call would pick up whatever the banners held beforehand.
            InitializeComponent();
            // Must come before the next line, because the context constructor receives
            // _diagAppInfo, which stays null until InitDiagInfo fills it.
            InitDiagInfo();
            // One context object is created per wizard and kept in Context, which RunUnattended
            // later casts back to DiagInfoWizardContext. The pages below are registered in the
            // order of the AddPage calls. The welcome and finish pages take the vertical banner
            // and localized texts from Messages, and the four inner pages take the horizontal
            // banner.
            Context = new DiagInfoWizardContext(_diagAppInfo);
            // Welcome page
            AddPage(new WelcomePage
                        {
                            Welcome = Messages.I_EAP_DIAG_WELCOME,
                            About = Messages.I_EAP_DIAG_INFO,
                            VerticalBanner = VerticalBanner
                        });
            // Applications page
            AddPage(new InstalledAppPage
                        {
                            HorizontalBanner = HorizontalBanner
                        });
            // File selection page
            AddPage(new FileSelectionPage
                        {
                            HorizontalBanner = HorizontalBanner
                        });
            // Progress page
            AddPage(new ProgressPage
                        {
                            HorizontalBanner = HorizontalBanner
                        });
            // Save log page
            AddPage(new SaveLogPage
                        {
                            HorizontalBanner = HorizontalBanner
                        });
            // Finish page
            AddPage(new FinishPage
                        {
                            Thankyou = Messages.I_EAP_DIAG_THANKS,
                            VerticalBanner = VerticalBanner
                        });
        }

        /// <summary>
        /// Fills _diagAppInfo with a fixed table of fourteen entries. Each entry tells the
        /// collector what to gather for one product build: event logs, registry keys, config-file
        /// patterns, log folders and, for some entries, extra folders or XML-sourced paths. The
        /// entries come in pairs that differ only in Description and ProductCode, so a change made
        /// to one member of a pair leaves the other untouched unless it is repeated there.
        /// </summary>
        private void InitDiagInfo()
        {
            // A new array replaces any previous one on each call. Every entry lists the
            // Application, System and Setup event logs with Query "*", and all but the
            // DiagInfoWizard_Admin_* pair put one product-specific log first. The Reports, JDS and
            // JWM pairs leave ConfigFiles unset, and only the Server, Admin and Client pairs set
            // AdditionalDirectories. Only the Client pair sets CustomLogConfigs: an XML file name,
            // an XPath selecting the Value attribute of the StringKeyValuePair whose Key is
            // NotificationStorePath, and a Default path. Paths keep tokens such as
            // %ALLUSERSPROFILE% and %PROGRAMDATA% unexpanded.
            _diagAppInfo = new[]{
                /* Enterprise Management System Server 64-bit */
                new DiagAppConfig
                {
                    // Description is read from CommonStrings when the array is built. ProductCode
                    // is a braced GUID literal whose letter case differs between entries (lower
                    // case here, upper case in others), so any text comparison against these codes
                    // must allow for case.
                    Description=CommonStrings.DiagInfoWizard_Server_Config64_Description,
                    ProductCode="{49bb5441-e3d2-4f03-9a1f-fbe6c747d1a5}",
                    EventLogs = new[]
                    {
                        new EventLogConfig {LogName ="JMSEngine", Query ="*"},
                        new EventLogConfig {LogName ="Application", Query ="*"},
                        new EventLogConfig {LogName ="System", Query ="*"},
                        new EventLogConfig {LogName ="Setup", Query ="*"},
                    },
                    Registry = new[]
                    {
                        @"HKEY_CURRENT_USER\Software\Aladdin\Enterprise Management System Server",
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\Enterprise Application Platform Server"
                    },
                    ConfigFiles = new[]
                    {
                        @"*.config",
                        @"*.xml"
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\Enterprise Management System\InstallLogs",
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\Enterprise Management System\Logs"
                    },
                    AdditionalDirectories = new[]
                    {
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Enterprise Application Platform Server",
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Eventlog"
                    }
                },

                /* Enterprise Management System Server 32-bit */
                new DiagAppConfig
                {
                    Description = CommonStrings.DiagInfoWizard_Server_Config86_Description,
                    ProductCode="{6c8f9c66-1137-4207-aa5d-b7b388be2468}",
                    EventLogs = new[]
                    {
                        new EventLogConfig {LogName ="JMSEngine", Query ="*"},
                        new EventLogConfig {LogName ="Application", Query ="*"},
                        new EventLogConfig {LogName ="System", Query ="*"},
                        new EventLogConfig {LogName ="Setup", Query ="*"},
                    },
                    Registry = new[]
                    {
                        @"HKEY_CURRENT_USER\Software\Aladdin\Enterprise Management System Server",
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\Enterprise Application Platform Server"
                    },
                    ConfigFiles = new[]
                    {
                        @"*.config",
                        @"*.xml"
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\Enterprise Management System\InstallLogs",
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\Enterprise Management System\Logs"
                    },
                    AdditionalDirectories = new[]
                    {
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Enterprise Application Platform Server",
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Eventlog"
                    }
                },

                /* EAP Administrative Client 64-bit */
                new DiagAppConfig
                {
                    Description= CommonStrings.DiagInfoWizard_Admin_Config64_Description,
                    ProductCode="{92ffe8ea-3a50-492d-9905-a5b265448b3e}",
                    EventLogs = new[]
                    {
                        new EventLogConfig{LogName ="Application", Query="*"} ,
                        new EventLogConfig{LogName ="System", Query="*"} ,
                        new EventLogConfig{LogName ="Setup", Query="*"} 
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\EAP Administrative Client",
                        @"HKEY_CURRENT_USER\Software\Aladdin\EAP Administrative Client",
                        @"HKEY_CURRENT_USER\Software\Aladdin\EMS Administrative Client",
                    },
                    ConfigFiles = new[]
                    {
                        @"*.config",
                        @"*.xml"
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\Enterprise Application Platform\InstallLogs\Admin"
                    },
                    AdditionalDirectories = new[]
                    {
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Enterprise Application Platform Server",
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Eventlog"
                    }
                },

                /* EAP Administrative Client 32-bit */
                new DiagAppConfig
                {
                    Description = CommonStrings.DiagInfoWizard_Admin_Config86_Description,
                    ProductCode="{dd4981c6-18c3-410b-b6d4-73ba5d88ff10}",
                    EventLogs = new[]
                    {
                        new EventLogConfig{LogName ="Application", Query="*"} ,
                        new EventLogConfig{LogName ="System", Query="*"} ,
                        new EventLogConfig{LogName ="Setup", Query="*"} 
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\EAP Administrative Client",
                        @"HKEY_CURRENT_USER\Software\Aladdin\EAP Administrative Client",
                        @"HKEY_CURRENT_USER\Software\Aladdin\EMS Administrative Client",
                    },
                    ConfigFiles = new[]
                    {
                        @"*.config",
                        @"*.xml"
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\Enterprise Application Platform\InstallLogs\Admin"
                    },
                    AdditionalDirectories = new[]
                    {
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Enterprise Application Platform Server",
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Eventlog"
                    }
                },


                /* Enterprise Application Platform Client 64-bit */
                new DiagAppConfig
                {
                    Description= CommonStrings.DiagInfoWizard_Client_Config64_Description,
                    ProductCode="{d4bd0613-45ee-4655-a1ee-9955d117d7f9}",
                    EventLogs = new[]
                    {
                        new EventLogConfig{LogName ="JMSClient", Query="*"} ,
                        new EventLogConfig{LogName ="Application", Query="*"} ,
                        new EventLogConfig{LogName ="System", Query="*"} ,
                        new EventLogConfig{LogName ="Setup", Query="*"} 
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\Enterprise Application Platform Client",
                        @"HKEY_CURRENT_USER\Software\Aladdin\Enterprise Application Platform Client",

                    },
                    ConfigFiles = new[]
                    {
                        @"*.config",
                        @"*.xml"
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\Enterprise Application Platform\InstallLogs\Client",
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\Enterprise Application Platform\Logs\Client"
                    },
                    CustomLogConfigs = new []
                    { 
                        new LogConfig{ XmlConfig = @"ClientStsHostConfig.xml", 
                            XPath = "/InstallHelperConfig/CustomParams/StringKeyValuePair[@Key=\"NotificationStorePath\"]/@Value" ,
                            Default = @"%ALLUSERSPROFILE%\Aladdin\Enterprise Application Platform\Data\Client"}
                    },
                    AdditionalDirectories = new[]
                    {
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Enterprise Application Platform Server",
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Eventlog"
                    }
                },

                /* Enterprise Application Platform Client 32-bit */
                new DiagAppConfig
                {
                    Description = CommonStrings.DiagInfoWizard_Client_Config86_Description,
                    ProductCode="{b8940ff5-5889-409b-96b4-ed80c354ab64}",
                    EventLogs = new[]
                    {
                        new EventLogConfig{LogName ="JMSClient", Query="*"} ,
                        new EventLogConfig{LogName ="Application", Query="*"} ,
                        new EventLogConfig{LogName ="System", Query="*"} ,
                        new EventLogConfig{LogName ="Setup", Query="*"} 
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\Enterprise Application Platform Client",
                        @"HKEY_CURRENT_USER\Software\Aladdin\Enterprise Application Platform Client",
                    },
                    ConfigFiles = new[]
                    {
                        @"*.config",
                        @"*.xml"
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\Enterprise Application Platform\InstallLogs\Client",
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\Enterprise Application Platform\Logs\Client"
                    },
                    CustomLogConfigs = new []
                    { 
                        new LogConfig{ XmlConfig = @"ClientStsHostConfig.xml", 
                            XPath = "/InstallHelperConfig/CustomParams/StringKeyValuePair[@Key=\"NotificationStorePath\"]/@Value" ,
                            Default = @"%ALLUSERSPROFILE%\Aladdin\Enterprise Application Platform\Data\Client"}
                    },
                    AdditionalDirectories = new[]
                    {
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Enterprise Application Platform Server",
                        @"%PROGRAMFILES%\Common Files\Aladdin Shared\Eventlog"
                    }
                },

                /* JMS Reporting Service 32-bit */
                new DiagAppConfig
                {
                    Description=CommonStrings.DiagInfoWizard_Reports_Config86_Description,
                    ProductCode="{BEC163E0-7EA2-4D54-8E52-4B6189AE1870}",
                    EventLogs = new[]
                    {
                        new EventLogConfig{LogName = "Reports" , Query = "*"},
                        new EventLogConfig {LogName ="Application", Query ="*"},
                        new EventLogConfig {LogName ="System", Query ="*"},
                        new EventLogConfig {LogName ="Setup", Query ="*"},
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\JMS Reporting Service",
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\Reports"
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\JMSReportingService\Logs",
                        @"%PROGRAMDATA%\Aladdin\JMS Reporting Service\Logs"
                    }
                },

                /* JMS Reporting Service 64-bit */
                new DiagAppConfig
                {
                    Description= CommonStrings.DiagInfoWizard_Reports_Config64_Description,
                    ProductCode="{AAD424C4-9190-48D0-B03B-5DC0E0F69602}",
                    EventLogs = new[]
                    {
                        new EventLogConfig{LogName = "Reports" , Query = "*"},
                        new EventLogConfig {LogName ="Application", Query ="*"},
                        new EventLogConfig {LogName ="System", Query ="*"},
                        new EventLogConfig {LogName ="Setup", Query ="*"},
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\JMS Reporting Service",
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\Reports"
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\JMSReportingService\Logs",
                        @"%PROGRAMDATA%\Aladdin\JMS Reporting Service\Logs"
                    }
                },

                /* JMS Directory Service 32-bit */
                new DiagAppConfig
                {
                    Description=CommonStrings.DiagInfoWizard_JDS_Config86_Description,
                    ProductCode="{dd4981c6-4447-410b-b6d5-73ba5d88ff10}",
                    EventLogs = new[]
                    {
                        new EventLogConfig{LogName="JDS", Query="*"},
                        new EventLogConfig {LogName ="Application", Query ="*"},
                        new EventLogConfig {LogName ="System", Query ="*"},
                        new EventLogConfig {LogName ="Setup", Query ="*"},
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\JMS Directory Service",
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\JMS Directory Service\Logs",
                        @"%PROGRAMDATA%\Aladdin\JMS Directory Service\Logs"
                    }
                },

                /* JMS Directory Service 64-bit */
                new DiagAppConfig
                {
                    Description=CommonStrings.DiagInfoWizard_JDS_Config64_Description,
                    ProductCode="{92ffe8ea-4447-492d-9906-a5b265448b3e}",
                    EventLogs = new[]
                    {
                        new EventLogConfig{LogName="JDS", Query="*"},
                        new EventLogConfig {LogName ="Application", Query ="*"},
                        new EventLogConfig {LogName ="System", Query ="*"},
                        new EventLogConfig {LogName ="Setup", Query ="*"},
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\JMS Directory Service",
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\JMS Directory Service\Logs",
                        @"%PROGRAMDATA%\Aladdin\JMS Directory Service\Logs"
                    }
                },

                /* JMS Web Manager 32-bit */
                new DiagAppConfig
                {
                    Description=CommonStrings.DiagInfoWizard_JWM_Config86_Description,
                    ProductCode="{dd4981c6-4444-410b-b6d4-73ba5d88ff10}",
                    EventLogs = new[]
                    {
                        new EventLogConfig{LogName="JWM", Query="*"},
                        new EventLogConfig {LogName ="Application", Query ="*"},
                        new EventLogConfig {LogName ="System", Query ="*"},
                        new EventLogConfig {LogName ="Setup", Query ="*"},
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\JMS Web Manager",
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\JMS Web Manager\Logs",
                        @"%PROGRAMDATA%\Aladdin\JMS Web Manager\Logs"
                    }
                },

                /* JMS Web Manager 64-bit */
                new DiagAppConfig
                {
                    Description=CommonStrings.DiagInfoWizard_JWM_Config64_Description,
                    ProductCode="{92ffe8ea-4444-492d-9905-a5b265448b3e}",
                    EventLogs = new[]
                    {
                        new EventLogConfig{LogName="JWM", Query="*"},
                        new EventLogConfig {LogName ="Application", Query ="*"},
                        new EventLogConfig {LogName ="System", Query ="*"},
                        new EventLogConfig {LogName ="Setup", Query ="*"},
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\JMS Web Manager",
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\JMS Web Manager\Logs",
                        @"%PROGRAMDATA%\Aladdin\JMS Web Manager\Logs"
                    }
                },

                /* JaCarta Authentication Server 64-bit */
                new DiagAppConfig
                {
                    Description=CommonStrings.DiagInfoWizard_JAS_Server_Config64_Description,
                    ProductCode="{6F0AD573-BF37-4873-B08A-7DE836F49D94}",
                    EventLogs = new[]
                    {
                        new EventLogConfig {LogName ="JAS Engine", Query ="*"},
                        new EventLogConfig {LogName ="Application", Query ="*"},
                        new EventLogConfig {LogName ="System", Query ="*"},
                        new EventLogConfig {LogName ="Setup", Query ="*"},
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\JaCarta Authentication Server"
                    },
                    ConfigFiles = new[]
                    {
                        @"*.config",
                        @"*.xml"
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\JaCarta Authentication Server\InstallLogs",
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\JaCarta Authentication Server\Logs"
                    }
                },

                /* JaCarta Authentication Server 32-bit */
                new DiagAppConfig
                {
                    Description= CommonStrings.DiagInfoWizard_JAS_Server_Config86_Description,
                    ProductCode="{00208A04-E83A-4564-A51D-63EC43C4F1CE}",
                    EventLogs = new[]
                    {
                        new EventLogConfig {LogName ="JAS Engine", Query ="*"},
                        new EventLogConfig {LogName ="Application", Query ="*"},
                        new EventLogConfig {LogName ="System", Query ="*"},
                        new EventLogConfig {LogName ="Setup", Query ="*"},
                    },
                    Registry = new[]
                    {
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\Aladdin\JaCarta Authentication Server",
                    },
                    ConfigFiles = new[]
                    {
                        @"*.config",
                        @"*.xml"
                    },
                    Logs = new[]
                    {
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\JaCarta Authentication Server\InstallLogs",
                        @"%ALLUSERSPROFILE%\Application Data\Aladdin\JaCarta Authentication Server\Logs"
                    }
                }
            };
        }

        /// <summary>
        /// This is the non-interactive entry point. It returns 0 once the archive and report steps
        /// finish, or -1 if anything throws. That includes argument errors from ParseArgs, a null
        /// args array (its Length access throws inside the try) and failures in the engine or in
        /// either ExecuteUnattended call. No exception reaches the caller, so the only record of a
        /// failure's cause is the log entry written in the catch.
        /// </summary>
        public override int RunUnattended(string[] args)
        {
            // These are declared before the try so they can be passed as out arguments. They are
            // read only inside the try, after ParseArgs has assigned both.
            string arcFileName, reportFileName;

            // Everything that can fail sits inside this one try, so the method reports only 0 or
            // -1, with no distinction between kinds of failure.
            try
            {
                // Validates the argument count and the names before any collection work starts, so
                // a bad command line fails without touching the context. Example: args {"a", ""}
                // passes the count check, then throws for the empty report name, and the method
                // returns -1.
                ParseArgs(args, out arcFileName, out reportFileName);
                // This is an as-cast. If Context is not a DiagInfoWizardContext, context is null,
                // the next line throws a NullReferenceException, and the catch turns it into -1.
                var context = Context as DiagInfoWizardContext;
                // No installed-applications page runs here, so the whole result the engine returns
                // for the configured table is stored, with no user selection in between. ToArray
                // evaluates the sequence once, so later steps see a fixed array rather than an
                // enumerable that could be evaluated again.
                context.InstalledAppInfo = context.DiagEngine.GetInstalledAppInfo(context.DiagAppConfig).ToArray();
                // The archive name from the first argument goes into the context for the progress
                // step, while the report name is passed separately to the save-log step.
                context.OutFileName = arcFileName;

                // A static call on the page type, made without a page instance. It works from the
                // context prepared on the lines above, so those assignments must happen first.
                ProgressPage.ExecuteUnattended(context);
                // Runs after the progress step on the same context, and is the only place in this
                // method that receives the report file name from the second argument.
                SaveLogPage.ExecuteUnattended(context, reportFileName);

                // Reached only when both steps return without throwing.
                Logger.Info("Complete.");
            }
            catch (Exception exc)
            {
                // The exception object itself is passed as the log message, so log4net records its
                // message text, and the localized texts thrown by ParseArgs appear in the log.
                Logger.Error(exc);
                // -1 is the single failure code, so callers cannot tell a bad command line from a
                // collection failure by the return value.
                return -1;
            }

            // 0 means both the archive and the report steps completed.
            return 0;
        }

        /// <summary>
        /// Checks the unattended command line and splits it into the archive file name (first
        /// argument) and the report file name (second). A wrong count or an empty name throws an
        /// ArgumentException with a localized message. Because the names are out parameters, they
        /// only need to be assigned on the normal return path.
        /// </summary>
        private void ParseArgs(string[] args, out string arcFileName, out string reportFileName)
        {

            // Logged before any check, so the count appears in the log even when validation fails.
            Logger.InfoFormat("Unattended mode is on. Parameters count:{0}", args.Length);

            // Each argument is logged at Debug level with its index, so the exact values show up
            // only when Debug logging is enabled for this logger.
            for (int i = 0; i < args.Length; i++)
            {
                Logger.DebugFormat("Arg[{0}]: {1}", i, args[i]);
            }

            // Exactly two arguments are accepted, and both fewer and more are rejected. Example:
            // three arguments produce a message built from the count 3 through the format string
            // in Messages.
            if (args.Length != 2)
            {
                throw new ArgumentException(string.Format(Messages.E_EAP_DIAG_ERROR_MUST_BE_TWO_PARAMS_FORMAT, args.Length));
            }

            // Read only after the count check, so indexes 0 and 1 are always in range.
            arcFileName = args[0];
            reportFileName = args[1];

            // Null and empty names are rejected, but a whitespace-only name such as " " passes
            // this check.
            if (string.IsNullOrEmpty(arcFileName))
            {
                // The archive name is checked before the report name, so when both are empty only
                // this error is reported.
                throw new ArgumentException(Messages.E_EAP_DIAG_ERROR_NO_ARC_FILENAME_SPECIFIED);
            }

            // The same rule applies to the report name, and this check is reached only when the
            // archive name is non-empty.
            if (string.IsNullOrEmpty(reportFileName))
            {
                throw new ArgumentException(Messages.E_EAP_DIAG_ERROR_NO_REPORT_FILENAME_SPECIFIED);
            }
        }
    }
}
