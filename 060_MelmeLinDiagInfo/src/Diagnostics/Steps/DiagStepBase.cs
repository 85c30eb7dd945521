/*
 * Shared base for diagnostic steps: it holds the app info and the root output directory and builds
 * each step's output folder from them.
 */
using SYRERIX.Common;
using MelmeLin.DiagInfo.Diagnostics.Interfaces;
using System;
using System.IO;

namespace MelmeLin.DiagInfo.Diagnostics.Steps
{
    abstract class DiagStepBase
    {
        protected InstalledAppInfo AppInfo;
        protected string RootDirectory;

        protected abstract string StepDirName { get; }
            
        protected DiagStepBase(InstalledAppInfo appInfo, string rootDirectory)
        {
            AppInfo = appInfo;
            RootDirectory = rootDirectory;
        }

        protected string CreateDestinationDir()
        {
            // The folder is root, then app description, then step name; for example root Out,
            // description App and step Logs give Out\App\Logs. CreateDirectory also creates
            // missing parents.
            string destinationDir = Path.Combine(RootDirectory, AppInfo.DiagAppConfig.Description, StepDirName);
            if (!Directory.Exists(destinationDir))
            {
                Directory.CreateDirectory(destinationDir);
            }
            return destinationDir;
        }

        protected static void TryDumpIOException(Exception ex,log4net.ILog logger)
        {
            // Only IO exceptions have their Data entries logged; any other exception passes
            // through without output.
            var e = ex as System.IO.IOException;
            if (e != null)
            {
                foreach (System.Collections.DictionaryEntry ex1 in e.Data)
                {
                    logger.ErrorFormat("{0} - {1}", ex1.Key, ex1.Value);
                }
            }
        }
    }
}
