/*
 * Gathers process-wide helpers: log4net setup, choosing between English and Russian culture from
 * registry settings, Active Directory and WMI queries about the machine's domain, and P/Invoke
 * declarations for process, network-join, memory and mouse calls. On the culture path,
 * SetCurrentCulture or SetCurrentUICulture fall back to GetCultureNameFromCommonRegistry when
 * given null. That method tries the per-user hive, then the machine hive, then Russian, and each
 * hive reader narrows what it finds through GetValidCultureInfo. After setting the current thread,
 * each setter writes a private static CultureInfo field through reflection so threads created
 * later start with the same culture. The two registry storage subclasses at the end only bind the
 * base storage to the HKLM or HKCU root.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using System.Security.Principal;
using System.Reflection;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Runtime.InteropServices;
using System.Management;
using System.Diagnostics;
using log4net;
using log4net.Config;
using MelmeLin.Common.RegistrySettingsStorage;
namespace MelmeLin.Common
{
    public static partial class Helpers
    {
        /// <summary>
        /// The logger is named by the bare class name rather than the full type name, so log4net
        /// configuration must refer to it as "Helpers".
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(Helpers).Name);

        #region NativeMethods
        /// <summary>
        /// Join states returned by NetGetJoinInformation, numbered 0 to 3 in the Win32
        /// NETSETUP_JOIN_STATUS order; IsComputerInDomain treats only NetSetupDomainName as joined.
        /// </summary>
        public enum NetJoinStatus
        {
            NetSetupUnknownStatus = 0,
            NetSetupUnjoined,
            NetSetupWorkgroupName,
            NetSetupDomainName
        }

        /// <summary>
        /// Flag bits for mouse_event that may be OR-ed together, e.g. LEFTDOWN | LEFTUP gives
        /// 0x0006, a press and a release in one call.
        /// </summary>
        const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        const int MOUSEEVENTF_LEFTUP = 0x0004;
        const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
        const int MOUSEEVENTF_RIGHTUP = 0x0010;
        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", SetLastError = true)]
        public static extern bool TerminateProcess(IntPtr hProcess, uint uExitCode);

        [DllImport("kernel32.dll", EntryPoint = "OpenProcess", SetLastError = true)]
        public static extern IntPtr OpenProcess(int dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        /// <summary>
        /// The API allocates the buffer returned in domain, and the caller must release it with
        /// NetApiBufferFree, as IsComputerInDomain does; a return value of 0 means success.
        /// </summary>
        [DllImport("Netapi32.dll", EntryPoint = "NetGetJoinInformation", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int NetGetJoinInformation(string server, out IntPtr domain, out Helpers.NetJoinStatus status);

        [DllImport("Netapi32.dll", EntryPoint = "NetApiBufferFree")]
        public static extern int NetApiBufferFree(IntPtr Buffer);

        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory")]
        internal static extern void RtlZeroMemory(IntPtr dst, int length);

        /// <summary>
        /// On input the length reference holds the size of the output buffer in characters; on
        /// output it receives the length of the quoted value.
        /// </summary>
        [DllImport("Ntdsapi.dll", EntryPoint = "DsQuoteRdnValueW", SetLastError = true)]
        internal static extern int DsQuoteRdnValueW(
            int cUnquotedRdnValueLength,
            IntPtr psUnquotedRdnValue,
            ref int pcQuotedRdnValueLength,
            IntPtr psQuotedRdnValue);

        [DllImport("user32.dll", ExactSpelling = false, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint cButtons, uint dwExtraInfo);
        #endregion

        /// <summary>
        /// Инициализирует log4net для текущего процесса
        /// </summary>
        public static void ConfigureLog4Net()
        {
            // A bare ConfigureLog4Net() call binds to this overload rather than to the one with
            // optional parameters; it passes no file name, so XmlConfigurator.Configure reads the
            // application's config file.
            ConfigureLog4Net(false);
        }

        /// <summary>
        /// Инициализирует log4net для текущего процесса
        /// </summary>
        /// <param name="externalConfig">Логирование уже сконфигурировано снаружи. true - не выполнять инициализацию (нет флажков 'логировать в файл', 'логировать в EventViewer', 'добавлять PID в лог')</param>
        public static void ConfigureLog4Net(bool externalConfig = false, string fileName = null)
        {
            // Мы хотим, чтобы для каждого процесса (например, UsbCredentialManager для разных пользователей, или PP_Executor) были свои файлы логов
            GlobalContext.Properties["ProcessId"] = Process.GetCurrentProcess().Id;

            // ProcessId is stored before this early return, so it is available to log layouts even
            // when logging is configured elsewhere.
            if (externalConfig)
            {
                return;
            }

            // With a file name, ConfigureAndWatch loads that file and reloads it when it changes;
            // the console line only reports whether the file exists, and nothing here branches on
            // that.
            if (!String.IsNullOrEmpty(fileName))
            {
                var logConfigFile = new System.IO.FileInfo(fileName);
                Console.WriteLine("{0} exists {1}", fileName, logConfigFile.Exists);
                XmlConfigurator.ConfigureAndWatch(logConfigFile);
            }
            else
            {
                XmlConfigurator.Configure();
            }
        }

        /// <summary>
        /// Устанавливает UI-культуру (английская или русская) для текущего и нового потоков в соответствии с настройками в реестре
        /// </summary>
        public static void SetCurrentUICulture(CultureInfo currentUICulture = null)
        {
            // A null argument means "use the registry setting"; the value actually assigned is
            // read back from the thread and passed on, so the default for new threads matches the
            // current thread.
            Thread.CurrentThread.CurrentUICulture = currentUICulture ?? GetCultureNameFromCommonRegistry();

            // А это для нового потока
            SetDefaultThreadCurrentUICulture(Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Устанавливает культуру (английская или русская) для текущего и нового потоков в соответствии с настройками в реестре
        /// </summary>
        /// <param name="currentCulture"></param>
        public static void SetCurrentCulture(CultureInfo currentCulture = null)
        {
            // Same sequence as SetCurrentUICulture, applied to the formatting culture instead of
            // the UI culture.
            Thread.CurrentThread.CurrentCulture = currentCulture ?? GetCultureNameFromCommonRegistry();

            // А это для нового потока
            SetDefaultThreadCurrentCulture(Thread.CurrentThread.CurrentCulture);
        }

        /// <summary>
        /// For Indeed connector backward compatibility
        /// </summary>
        [Obsolete("For Indeed connector backward compatibility")]
        public static void SetRussianCulture()
        {
        }

        /// <summary>
        /// Меняет полю s_userDefaultCulture в объекте с типом System.Globalization.CultureInfo
        /// </summary>
        /// <param name="cultureInfo">CultureInfo, которая будет использоваться для нового потока</param>
        private static void SetDefaultThreadCurrentCulture(CultureInfo cultureInfo)
        {
            // Writes the private static field by name; for a static field the target argument of
            // SetValue is ignored. If the runtime has no field with that name, GetField returns
            // null and SetValue throws; that failure is only logged, and new threads keep their
            // normal default.
            try
            {
                typeof(CultureInfo)
                    .GetField("s_userDefaultCulture", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField)
                    .SetValue(Thread.CurrentThread.CurrentCulture, cultureInfo);
            }
            catch (Exception e)
            {
                logger.Error("Failed to set default thread culture.", e);
            }
        }

        /// <summary>
        /// Меняет полю s_userDefaultUICulture в объекте с типом System.Globalization.CultureInfo
        /// </summary>
        /// <param name="cultureInfo">CultureInfo, которая будет использоваться для нового потока</param>
        private static void SetDefaultThreadCurrentUICulture(CultureInfo cultureInfo)
        {
            // Same reflection approach as SetDefaultThreadCurrentCulture, applied to the UI
            // culture field.
            try
            {
                typeof(CultureInfo)
                    .GetField("s_userDefaultUICulture", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField)
                    .SetValue(Thread.CurrentThread.CurrentUICulture, cultureInfo);
            }
            catch (Exception e)
            {
                logger.Error("Failed to set default thread UI culture.", e);
            }
        }

        /// <summary>
        /// Считывает значение культуры из общего раздела реестра (двуязычные приложения)
        /// </summary>
        /// <returns></returns>
        public static CultureInfo GetCultureNameFromCommonRegistry()
        {
            // The two paths differ only in the letter case of the first segment; registry key
            // names are case-insensitive, so both name the same relative key under different
            // hives.
            const string eapCommonHKCURegistryPath = "Software\\Aladdin\\Enterprise Application Platform Common";
            const string eapCommonHKLMRegistryPath = "SOFTWARE\\Aladdin\\Enterprise Application Platform Common";

            // Any exception, including one from constructing a CultureInfo, falls back to Russian,
            // so callers never receive null.
            try
            {
                return GetCultureNameFromHKCURegistry(eapCommonHKCURegistryPath) ??
                       GetCultureNameFromHKLMRegistry(eapCommonHKLMRegistryPath) ??
                       new CultureInfo("ru");
            }
            catch
            {
                return new CultureInfo("ru");
            }
        }
        /// <summary>
        /// Считывает значение культуры из реестра (двуязычные приложения)
        /// </summary>
        /// <returns></returns>
        public static CultureInfo GetCultureNameFromRegistry(string hkcuRegistryPath, string hklmRegistryPath)
        {
            // Same lookup order as GetCultureNameFromCommonRegistry, but with caller-supplied
            // paths: HKCU is read first, so a per-user setting overrides the machine-wide one.
            try
            {
                return GetCultureNameFromHKCURegistry(hkcuRegistryPath) ??
                       GetCultureNameFromHKLMRegistry(hklmRegistryPath) ??
                       new CultureInfo("ru");
            }
            catch
            {
                return new CultureInfo("ru");
            }
        }

        /// <summary>
        /// Считывает значение культуры из реестра в указанном разделе(HKLM)
        /// </summary>
        /// <param name="registryPath">Путь в реестре</param>
        public static CultureInfo GetCultureNameFromHKLMRegistry(string registryPath)
        {
            try
            {
                // Any failure while opening the key or reading the value is swallowed and yields
                // null, which lets the caller's ?? chain move on to the next source.
                var settingsStorage = new RegistrySettingsStorageHKLM(registryPath);
                var culture = settingsStorage["Settings", "Culture"];

                // An empty value counts as unset and falls through to return null, just like a
                // missing one.
                if (culture != null && !String.IsNullOrEmpty(culture.ToString()))
                {
                    return GetValidCultureInfo(culture.ToString());
                }
            }
            catch
            {
                // Никакая обработка не требуется.
            }

            return null;
        }

        /// <summary>
        /// Считывает значение культуры из реестра в текущем разделе(HKCU)
        /// </summary>
        /// <param name="registryPath">Путь в реестре</param>
        public static CultureInfo GetCultureNameFromHKCURegistry(string registryPath)
        {
            try
            {
                // Mirror of the HKLM reader, bound to the current user's hive instead.
                var settingsStorage = new RegistrySettingsStorageHKCU(registryPath);
                var culture = settingsStorage["Settings", "Culture"];

                if (culture != null && !String.IsNullOrEmpty(culture.ToString()))
                {
                    return GetValidCultureInfo(culture.ToString());
                }
            }
            catch
            {
                // Никакая обработка не требуется.
            }

            return null;
        }

        /// <summary>
        /// Only "en", compared case-insensitively, is kept as given; every other value becomes
        /// "ru". For example, "EN" yields new CultureInfo("EN"), while "de" or "en-US" yield
        /// Russian.
        /// </summary>
        private static CultureInfo GetValidCultureInfo(string cultureInfo)
        {
            return string.Equals(cultureInfo, "en", StringComparison.InvariantCultureIgnoreCase)
                       ? new CultureInfo(cultureInfo)
                       : new CultureInfo("ru");
        }

        /// <summary>
        /// Получить NetBios имя текущего домена
        /// </summary>
        /// <returns>NetBios имя</returns>
        public static string GetCurrentDomainNetBiosName()
        {
            // Domain.GetCurrentDomain throws when the computer or user is not in a domain, and
            // neither this method nor GetDomainNetBiosName catches it.
            Domain currentDomain = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain();
            return GetDomainNetBiosName(currentDomain);
        }

        /// <summary>
        /// Получить NetBios имя переданного домена
        /// </summary>
        /// <param name="domain">Домен</param>
        /// <returns>NetBios имя</returns>
        public static string GetDomainNetBiosName(Domain domain)
        {
            DirectoryEntry rootDirectoryEntry = Forest.GetCurrentForest().RootDomain.GetDirectoryEntry();
            DirectoryEntry partitionsDirectoryEntry = new DirectoryEntry(string.Format("LDAP://CN=Partitions,CN=Configuration,{0}", rootDirectoryEntry.Properties["distinguishedName"].Value));

            string netBiosDomainName = String.Empty;

            using (var domainsSearcher = new DirectorySearcher(partitionsDirectoryEntry))
            {
                // Matches a partition entry whose dnsRoot equals the domain's DNS name and which
                // has a NetBIOS name set.
                domainsSearcher.Filter = string.Format("(&(nETBIOSName=*)(dnsRoot={0}))", domain.Name);
                domainsSearcher.PropertiesToLoad.AddRange(new string[] { "dnsRoot", "nETBIOSName" });

                SearchResult mailDomain = domainsSearcher.FindOne();

                // When no entry matches, the result stays an empty string rather than null; when
                // one does, the first value of the attribute is used.
                if (mailDomain != null && mailDomain.Properties.Contains("nETBIOSName"))
                {
                    netBiosDomainName = mailDomain.Properties["nETBIOSName"][0].ToString();
                }
            }
            return netBiosDomainName;
        }

        /// <summary>
        /// Определяет, состоит ли компьютер в домене
        /// </summary>
        /// <returns>true - входит, false - не входит</returns>
        public static bool IsComputerInDomain()
        {
            try
            {
                Helpers.NetJoinStatus status = NetJoinStatus.NetSetupUnknownStatus;
                IntPtr pDomain = IntPtr.Zero;

                // A null server name asks about the local computer.
                int result = NetGetJoinInformation(null, out pDomain, out status);

                // The buffer is freed whenever the API handed one back, whatever the result code;
                // the domain name in it is never read.
                if (pDomain != IntPtr.Zero)
                {
                    NetApiBufferFree(pDomain);
                }

                // Zero means success. A non-zero code is turned into an exception only to reach
                // the catch below, so every failure reports "not in domain", the same answer as
                // for a workgroup machine.
                if (result == 0)
                {
                    if (status == NetJoinStatus.NetSetupDomainName)
                        return true;
                    else
                        return false;
                }
                else
                {
                    throw new Exception("Domain Info Get Failed");
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Возвращает полное имя домена в котором находится компьютер
        /// </summary>
        /// <returns>имя домена</returns>
        public static string GetRootName()
        {
            try
            {
                // The WMI query is expected to return a single Win32_ComputerSystem instance; the
                // nested conditional returns an empty string when there is no instance or when its
                // domain property is null.
                var objCS = new ManagementObjectSearcher(new SelectQuery("select domain from Win32_ComputerSystem"));
                var objMgmt = objCS.Get().OfType<ManagementBaseObject>().FirstOrDefault();

                return objMgmt != null
                    ? objMgmt.Properties["domain"].Value != null
                        ? objMgmt.Properties["domain"].Value.ToString()
                        : string.Empty
                    : string.Empty;
            }
            catch (Exception e)
            {
                // Errors are logged as a warning and also return an empty string, so callers
                // cannot tell a failure from an empty value.
                logger.Warn("Error getting computer root name", e);
                return string.Empty;
            }
        }
    }
}

namespace MelmeLin.Common.RegistrySettingsStorage
{
    using RegistrySettingsStorage = MelmeLin.Client.UI.Extensibility.RegistrySettingsStorage;

    /// <summary>
    /// Both subclasses only pass a fixed hive root and the caller's subkey path to the base
    /// storage, which the using alias above maps to the UI extensibility type.
    /// </summary>
    public class RegistrySettingsStorageHKLM : RegistrySettingsStorage
    {
        public RegistrySettingsStorageHKLM(string path) : base(Registry.LocalMachine, path)
        {
        }
    }

    public class RegistrySettingsStorageHKCU : RegistrySettingsStorage
    {
        public RegistrySettingsStorageHKCU(string path) : base(Registry.CurrentUser, path)
        {
        }
    }
}
