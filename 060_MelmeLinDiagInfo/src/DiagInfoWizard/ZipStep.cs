/*
 * Packs a folder into a zip file and records the outcome as a DiagStepResult. The result is
 * appended to the caller's list and also returned, so progress UI and unattended runs share one
 * code path.
 */
using MelmeLin.DiagInfo.Diagnostics.Interfaces;
using MelmeLin.DiagInfo.Localization;
using Ionic.Zip;
using log4net;
using System;
using System.Collections.Generic;

namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    class ZipStep
    {
        /// <summary>
        /// Both progress handlers are optional; a null handler is simply not attached.
        /// </summary>
        public static DiagStepResult Execute(string srcDir, string dstFile, 
            EventHandler<AddProgressEventArgs> zipOnAddProgressHandler, 
            EventHandler<SaveProgressEventArgs> zipOnSaveProgressHandler,
            List<DiagStepResult> stepResults)
        {
            DiagStepResult result = new DiagStepResult(Messages.I_EAP_DIAG_ARCHIVE_STEP);
            try
            {
                using (var zip = new ZipFile())
                {
                    // Read and compression buffers are set to 1,000,000 bytes each.
                    zip.BufferSize = 1000000;
                    zip.CodecBufferSize = 1000000;
                    // ZIP64 extensions are written only when sizes or entry counts exceed the
                    // classic format limits.
                    zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                    if (zipOnAddProgressHandler != null)
                        zip.AddProgress += zipOnAddProgressHandler;
                    if (zipOnSaveProgressHandler != null)
                        zip.SaveProgress += zipOnSaveProgressHandler;
                    zip.ParallelDeflateThreshold = -1; //не работать в параллельном режиме
                    zip.AddDirectory(srcDir);
                    zip.ParallelDeflateThreshold = -1; //не работать в параллельном режиме
                    zip.Save(dstFile);
                }
                result.AddSubResult(new SuccessSubResult(string.Format(Localization.Diagnostics.ZipStep_Execute_ArchieveCreate_Success, dstFile)));
            }
            catch (Exception e)
            {
                // Failures are logged and recorded as an error sub-result instead of being
                // rethrown.
                Logger.Error(e);
                result.AddSubResult(new ErrorSubResult(string.Format(Localization.Diagnostics.ZipStep_Execute_ArchieveCreate_Error, dstFile,srcDir), e));
            }
            // Appended in both the success and the error case.
            stepResults.Add(result);
            return result;
        }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ZipStep).Name);
    }
}
