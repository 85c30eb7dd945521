/*
 * Finds which configured applications are installed by asking the Windows Installer COM object for
 * its product codes and matching each one against the configs. For every match it reads the
 * install location, name and version into an InstalledAppInfo. For one such record it then builds
 * the ordered list of diagnostic steps. Failures are logged and not thrown, so callers get
 * whatever was gathered before the failure.
 */
using SYRERIX.Common;
using MelmeLin.DiagInfo.Diagnostics.Interfaces;
using MelmeLin.DiagInfo.Diagnostics.Steps;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelmeLin.DiagInfo.Diagnostics
{
    class DiagEngine
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DiagEngine).Name);
        
        public InstalledAppInfo[] GetInstalledAppInfo(DiagAppConfig[] appConfigs)
        {
            var result = new List<InstalledAppInfo>();
            try
            {

                Logger.Debug("GetTypeFromProgID...");
                // The installer class is resolved by ProgID and created late-bound; if either step
                // fails, the outer catch logs it and an empty array is returned.
                Type t = Type.GetTypeFromProgID("WindowsInstaller.Installer");
                
                Logger.Debug("CreateInstance of WindowsInstaller.Installer...");
                var installer = (WindowsInstaller.Installer)Activator.CreateInstance(t);
                
                Logger.Debug("Enumerate installed products...");
                foreach (string productcode in installer.Products)
                {

                    // Matching ignores case. If several configs share a product code, only the
                    // first one is used.
                    var appConfig = appConfigs.FirstOrDefault(x => string.Equals(x.ProductCode, productcode, StringComparison.OrdinalIgnoreCase));

                    if (appConfig != null)
                    {
                        Logger.DebugFormat("Find product {0}", appConfig.Description);

                        var info = new InstalledAppInfo();
                        // A failed attribute read is logged, and the product is judged by whatever
                        // was read before the failure.
                        try
                        {
                            Logger.Debug("reading InstallLocation...");
                            info.InstalledPath = installer[productcode, "InstallLocation"];

                            Logger.Debug("reading InstalledProductName...");
                            info.Name = installer[productcode, "InstalledProductName"];

                            Logger.Debug("reading VersionString...");
                            info.VersionString = installer[productcode, "VersionString"];
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Error on reading attributes", ex);
                        }

                        info.DiagAppConfig = appConfig;

                        // Only products with a non-empty install location are returned, so a
                        // product whose InstallLocation read failed is dropped too.
                        if (!string.IsNullOrEmpty(info.InstalledPath))
                        {
                            result.Add(info);
                        }
                        else
                        {
                            Logger.Warn("Product has no installlocation attribute");
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            return result.ToArray();
        }

        public IDiagStep[] CreateDiagSteps(InstalledAppInfo appInfo, string rootDirectory)
        {
            Helpers.CheckNull(appInfo, "InstalledAppInfo");
            var result = new List<IDiagStep>();
            // Main info and file info always come first and the log step always comes last. The
            // three optional steps are added only when their config array is non-null, so an empty
            // array still adds its step.
            result.Add(new MainInfoDiagStep(appInfo, rootDirectory));
            result.Add(new FileInfoDiagStep(appInfo, rootDirectory));
            if (appInfo.DiagAppConfig.Registry != null)
            {
                result.Add(new RegistryDiagStep(appInfo, rootDirectory));
            }
            if (appInfo.DiagAppConfig.EventLogs != null)
            {
                result.Add(new EventLogDiagStep(appInfo, rootDirectory));
            }
            if (appInfo.DiagAppConfig.ConfigFiles != null)
            {
                result.Add(new ConfigFilesDiagStep(appInfo, rootDirectory));
            }
            result.Add(new LogDiagStep(appInfo, rootDirectory));
            return result.ToArray();
        }
    }
}
