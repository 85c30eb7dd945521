/*
 * Deletes a directory tree as one diagnostic step and records the outcome instead of throwing.
 * Execute builds a DiagStepResult, adds a single success or error sub-result to it, appends it to
 * the caller's list and also returns it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelmeLin.DiagInfo.Diagnostics;
using MelmeLin.DiagInfo.Diagnostics.Interfaces;
using MelmeLin.DiagInfo.Localization;

namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    /// <summary>
    /// Класс шага удаления временной папки
    /// </summary>
    class DeleteTemporaryFolderStep
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(DeleteTemporaryFolderStep).Name);

        /// <summary>
        /// Any exception from the delete, such as a missing or locked folder, is logged and turned
        /// into an error sub-result, so the caller's sequence of steps keeps running; the result is
        /// added to stepResults in both cases.
        /// </summary>
        public static DiagStepResult Execute(string srcDir, List<DiagStepResult> stepResults)
        {
            var result = new DiagStepResult(Messages.I_EAP_DIAG_DELETE_TEMPRORARY_FOLDER_STEP_NAME);
            try
            {
                // The true flag removes subfolders and files too; without it a non-empty folder
                // would throw.
                Directory.Delete(srcDir, true);
                result.AddSubResult(new SuccessSubResult(string.Format(Messages.I_EAP_DIAG_TEMPORARY_FOLDER_STEP_SUCCESS_FORMAT, srcDir)));

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                result.AddSubResult(new ErrorSubResult(string.Format(Messages.E_EAP_DIAG_TEMPORARY_FOLDER_STEP_ERROR_FORMAT, srcDir), ex));
            }
            stepResults.Add(result);
            return result;

        }
    }
}
