/*
 * Shows a sync report in a report viewer, with or without an owner window. The static entry points
 * each create a short-lived generator, hand the report to the base class's viewer, and dispose the
 * generator when that call returns.
 */
using MelmeLin.Common.UI.Localization;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions.Sync;

namespace MelmeLin.Common.UI.Reports
{
    public class SyncReportGenerator : ReportGeneratorBase
    {
        /// <summary>
        /// Gives the base class localized namespace, file name and title strings, with null and an
        /// empty string array as the other two arguments.
        /// </summary>
        public SyncReportGenerator()
            : base(
                Messages.SyncReportGenerator_Namespace,
                Messages.SyncReportGenerator_FileName,
                null,
                new string[0],
                Messages.SyncReportGenerator_SyncReportGenerator_Title)
        {
        }

        protected void ShowReportViewer(SyncReport syncReport)
        {
            base.ShowReportViewer(syncReport);
        }

        protected void ShowReportViewer(SyncReport syncReport, IWin32Window owner)
        {
            base.ShowReportViewer(syncReport, owner);
        }

        #region  Public methods

        public static void ShowReportViewerImpl(SyncReport syncReport)
        {
            // The using block disposes the generator once ShowReportViewer returns.
            using (var syncReportGenerator = new SyncReportGenerator())
            {
                syncReportGenerator.ShowReportViewer(syncReport);
            }
        }

        /// <summary>
        /// Same flow as the overload above, except that the owner window is passed on to the base
        /// viewer.
        /// </summary>
        public static void ShowReportViewerImpl(SyncReport syncReport, IWin32Window owner)
        {
            using (var syncReportGenerator = new SyncReportGenerator())
            {
                syncReportGenerator.ShowReportViewer(syncReport, owner);
            }
        }

        #endregion
    }
}
