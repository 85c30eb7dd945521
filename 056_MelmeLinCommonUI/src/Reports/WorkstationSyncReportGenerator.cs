using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using System.Xml.Serialization;
using System.Resources;
using System.Xml.Xsl;
using System.Drawing.Imaging;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Reports {
    public class WorkstationSyncReportGenerator : ReportGeneratorBase {
        public WorkstationSyncReportGenerator()
      : base(Messages.WorkstationSyncReportGenerator_Namespace, Messages.WorkstationSyncReportGenerator_FileName, null, new string[0], Messages.WorkstationSyncReportGenerator_Title) {
        }

        protected void ShowReportViewer(WorkstationSyncReport syncReport, IWin32Window owner) {
            base.ShowReportViewer(syncReport, owner);
        }

        public static void ShowReportViewerImpl(WorkstationSyncReport syncReport) {
            ShowReportViewerImpl(syncReport, null);
        }

        public static void ShowReportViewerImpl(WorkstationSyncReport syncReport, IWin32Window owner) {
            using (WorkstationSyncReportGenerator generator = new WorkstationSyncReportGenerator()) {
                generator.ShowReportViewer(syncReport, owner);
            }
        }
    }
}
