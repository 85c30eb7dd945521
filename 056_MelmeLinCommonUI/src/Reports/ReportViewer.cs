/*
 * Hosts a docked WebBrowser that opens the HTML file passed to the constructor. The path must be
 * absolute, because new Uri throws on a relative path.
 */
using System;
using System.Windows.Forms;

namespace MelmeLin.Common.UI.Reports
{
    /// <summary>
    /// Shows a report that the generator wrote as an HTML file.
    /// </summary>
    public class ReportViewer : Form
    {
        private WebBrowser webBrowser;

        public ReportViewer(string htmlReportFileName)
        {
            InitializeComponent();
            ReportFileName = htmlReportFileName;
            webBrowser.Url = new Uri(htmlReportFileName);
        }

        /// <summary>The HTML file shown.</summary>
        public string ReportFileName { get; private set; }

        private void InitializeComponent()
        {
            this.webBrowser = new WebBrowser();
            this.SuspendLayout();
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Name = "webBrowser";
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.webBrowser);
            this.Name = "ReportViewer";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
