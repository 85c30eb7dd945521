/*
 * Turns a report object into an HTML page through an XSLT template and shows it in a modal viewer.
 * The constructor gives each instance its own GUID-named temporary folder and copies the embedded
 * template and the named images into its resources subfolder. Each ShowReportViewer call writes
 * the object as XML into that folder, transforms it to HTML next to it and opens the viewer on the
 * HTML file. Dispose deletes the folder together with every generated report.
 */
using System;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Resources;
using System.IO;
using SYRERIX.Common.Tracing;
using PostSharp.Aspects;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Reports {
    public abstract class ReportGeneratorBase : IDisposable {
        private readonly string m_BaseDir;
        private readonly string m_TempDir;
        private readonly string m_ResourceDir;
        private readonly string m_TemplateNamespace;
        private readonly string m_TemplateName = "Report.xslt";
        private readonly string[] m_ImageResources;
        private readonly string m_ReportName;
        private readonly ResourceManager m_ImageResourceManager;

        [Trace]
        public ReportGeneratorBase(string templateNamespace, string templateName, ResourceManager imageResourceManager, string[] imageResources, string reportName) {
            m_TemplateNamespace = templateNamespace;
            // The namespace and the template name are joined with no separator, so a missing
            // trailing dot is added: "App.Reports" and "Report.xslt" give the resource
            // "App.Reports.Report.xslt".
            if (!m_TemplateNamespace.EndsWith(".")) {
                m_TemplateNamespace = m_TemplateNamespace + ".";
            }
            m_TemplateName = templateName;
            m_ImageResourceManager = imageResourceManager;
            m_ImageResources = imageResources;
            m_BaseDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Aladdin\Enterprise Application Platform\Reports\";
            m_TempDir = m_BaseDir + Guid.NewGuid() + @"\";
            m_ResourceDir = m_TempDir + "resources\\";
            m_ReportName = reportName;
            this.PrepareResources();
        }

        [Trace]
        protected void ShowReportViewer(object syncReport, IWin32Window owner) {
            string xmlReport;
            string htmlReport;
            try {
                GenerateReports(syncReport, out xmlReport, out htmlReport);
            } catch (Exception ex) {
                // Any serialization or transform failure reaches the caller as ArgumentException,
                // with the original exception as the inner one, and no viewer is shown.
                throw new ArgumentException(Messages.ReportGeneratorBase_Error, ex);
            }

            // The viewer is disposed when its modal dialog closes. The generated files remain
            // until Dispose.
            using (ReportViewer resultForm = new ReportViewer(htmlReport)) {
                resultForm.Text = m_ReportName;
                if (owner != null) {
                    resultForm.ShowDialog(owner);
                } else {
                    resultForm.ShowDialog();
                }
            }
        }

        [Trace]
        protected void ShowReportViewer(object syncReport) {
            this.ShowReportViewer(syncReport, null);
        }

        [Trace]
        private void GenerateReports(object reportObject, out string xmlReportFileName, out string htmlReportFileName) {
            // A new GUID on every call keeps repeated reports in the same folder from overwriting
            // each other. The XML and HTML files share that name.
            string reportName = Guid.NewGuid().ToString();
            xmlReportFileName = m_TempDir + reportName + ".xml";
            htmlReportFileName = m_TempDir + reportName + ".html";

            using (StreamWriter xmlWriter = new StreamWriter(xmlReportFileName)) {
                // An XElement is written as its XML text. Any other object goes through
                // XmlSerializer for its runtime type, which needs a public parameterless
                // constructor.
                if (reportObject is XElement) {
                    xmlWriter.Write(reportObject.ToString());
                } else {
                    new XmlSerializer(reportObject.GetType()).Serialize(xmlWriter, reportObject);
                }
                xmlWriter.Flush();
                xmlWriter.Close();
            }

            //создание HTML-данных
            XslCompiledTransform xslTransform = new XslCompiledTransform();
            // XsltSettings(false, true) turns off the document() function and turns on embedded
            // script. XmlUrlResolver resolves imports and includes relative to the copied template
            // file.
            xslTransform.Load(m_ResourceDir + m_TemplateName, new XsltSettings(false, true), new XmlUrlResolver());

            //формируем HTML-данные
            xslTransform.Transform(xmlReportFileName, htmlReportFileName);
        }

        [Trace]
        private void PrepareResources() {
            try {
                Directory.CreateDirectory(m_TempDir);
                Directory.CreateDirectory(m_ResourceDir);

                this.CopyResourceToFile(m_TemplateNamespace, m_TemplateName, m_ResourceDir + m_TemplateName);

                // Images are copied only when both the resource manager and the name list are
                // given. Each name N becomes N.png in the resources folder.
                if (m_ImageResourceManager != null && m_ImageResources != null) {
                    foreach (string imageResource in m_ImageResources) {
                        this.CopyImageToFile(imageResource, m_ResourceDir + imageResource + ".png");
                    }
                }
            } catch (Exception ex) {
                throw new InvalidOperationException(Messages.ReportGeneratorBase_PrepareResourcesError, ex);
            }
        }

        [Trace]
        private static void CopyStream(Stream input, Stream output) {
            byte[] buffer = new byte[32 * 1024];
            int length;
            while ((length = input.Read(buffer, 0, buffer.Length)) > 0) {
                output.Write(buffer, 0, length);
            };
        }

        [Trace]
        private void CopyResourceToFile(string ns, string resourceName, string outputFileName) {
            // The resource is looked up in the assembly of the concrete subclass, not this base
            // class's assembly, by namespace plus file name.
            using (Stream resourceStream = this.GetType().Assembly.GetManifestResourceStream(ns + resourceName)) {
                if (resourceStream == null) {
                    throw new InvalidOperationException(Messages.ReportGeneratorBase_ResourceNotFound + resourceName);
                }

                // The delete comes first because FileMode.CreateNew throws when the file already
                // exists.
                if (File.Exists(outputFileName)) {
                    File.Delete(outputFileName);
                }

                using (Stream outputFileStream = new FileStream(outputFileName, FileMode.CreateNew, FileAccess.Write)) {
                    ReportGeneratorBase.CopyStream(resourceStream, outputFileStream);
                    outputFileStream.Flush();
                }
            }
        }

        [Trace]
        private void CopyImageToFile(string imageName, string outputFileName) {
            if (File.Exists(outputFileName)) {
                File.Delete(outputFileName);
            }

            using (Stream outputFileStream = new FileStream(outputFileName, FileMode.CreateNew, FileAccess.Write)) {
                Bitmap image = (Bitmap)m_ImageResourceManager.GetObject(imageName);
                // If the manager returns null for a name, an empty file is left in place. A
                // non-Bitmap object makes the cast throw.
                if (image != null) {
                    image.Save(outputFileStream, ImageFormat.Png);
                    outputFileStream.Flush();
                }
            }
        }

        [Trace]
        public void Dispose() {
            try {
                // Deletes the folder recursively. Any failure, such as a file still held open, is
                // swallowed, so Dispose never throws.
                if (Directory.Exists(m_TempDir)) {
                    Directory.Delete(m_TempDir, true);
                }
            } catch (Exception) {
            }
        }
    }
}
