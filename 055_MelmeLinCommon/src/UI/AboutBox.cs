using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Globalization;
using System.Xml.Linq;
using System.Threading;
using System.Windows.Forms;

using SYRERIX.Common;
using MelmeLin.Common.Extensibility;
using MelmeLin.Common.Localization;
using SYRERIX.Common.Net35Extensions.UI;


namespace MelmeLin.Common.UI
{
    public class AboutBox: Form
    {
        private IContainer components;
        private LinkLabel linkLabelEMail;
        private LinkLabel linkLabelWeb;
        private Label labelBuild;
        private Label labelProductVersion;
        private LinkLabel linkLabelExtensions;
        private LinkLabel linkLabelSYRERIXWeb;
        private LinkLabel linkLabelClose;
        private Label lblServerComponents;
        private Panel panel1;
        private Label labelCopyright;
        private LinkLabel labelProductActivation;

        public AboutBox()
        {            
            InitializeComponent();
            var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            Version = new Version(versionInfo.ProductMajorPart, versionInfo.ProductMinorPart, versionInfo.ProductBuildPart, versionInfo.ProductPrivatePart);
            MajorMinorVersion = VersionHelper.GetMajorMinor(Version);
        }

        /// <summary>
        /// Only the activation link sets this; the caller checks it after an OK result to tell
        /// activation apart from a plain close.
        /// </summary>
        public bool ActivationRequired { get; private set; }

        public Version Version { get; set; }
        public string MajorMinorVersion { get; set; }
        public bool AllowProductActivation { get; set; }
        public IEnumerable<ExtensionDescriptionAttribute> Extensions { get; set; }        
        public IEnumerable<ExtensionModuleInfo> Modules { get; set; }
        
        private void AboutBox_Load(object sender, EventArgs e)
        {
            BackgroundImage = Resources.About;
            // The resource-loaded label texts act as format strings whose placeholder takes the
            // version values set before the form loads.
            labelProductVersion.Text = String.Format(CultureInfo.CurrentCulture, labelProductVersion.Text, MajorMinorVersion);
            labelBuild.Text = String.Format(CultureInfo.CurrentCulture, labelBuild.Text, Version);
            labelCopyright.Text = String.Format(labelCopyright.Text, DateTime.Now.Year);
            // Places the build label right after the version label, whose width follows the text
            // just filled in.
            labelBuild.Left = labelProductVersion.Left + labelProductVersion.Width;
            linkLabelSYRERIXWeb.Text = GetLinkSYRERIXWebText();
            labelProductActivation.Visible = AllowProductActivation;
        }

        /// <summary>
        /// With no border or control box, clicking the background is one way to dismiss the dialog.
        /// </summary>
        private void AboutBox_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void linkLabelWeb_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start("http://www.vendor-site.example");
            }
            catch (Exception ex)
            {                                
                ErrorMessageBox2.Show(this, ex, Messages.E_WEB_BROWSER_OPEN, Text);
            }
        }
                
        private void linkLabelSYRERIXWeb_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The displayed text doubles as the target, so GetLinkSYRERIXWebText must return
                // something Process.Start can open.
                Process.Start(linkLabelSYRERIXWeb.Text);
            }
            catch (Exception ex)
            {                
                ErrorMessageBox2.Show(this, ex, Messages.E_WEB_BROWSER_OPEN, Text);
            }
        }

        private void linkLabelEMail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(String.Format(CultureInfo.CurrentCulture, "mailto:support@vendor-site.example?subject=EAP {0}.{1}.{2}  (build {3})", Version.Major, Version.Minor, Version.Build, Version.Revision));
            }
            catch (Exception ex)
            {                                
                ErrorMessageBox2.Show(this, ex, Messages.E_EMAIL_CLIENT_OPEN, Text);
            }
        }

        private void linkLabelExtensions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Passes the caller's lists through unchanged and shows them in a modal form owned
                // by this dialog.
                var form = new ExtensionsForm { Extensions = Extensions, Modules = Modules };
                form.ShowDialog(this);
            }
            catch (Exception ex)
            {                                
                ErrorMessageBox2.Show(this, ex, Messages.E_LOAD_EXTENSIONSFORM, Text);
            }
        }

        private void linkLabelClose_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Setting DialogResult closes a modal form; this link is also AcceptButton and
            // CancelButton.
            DialogResult = DialogResult.OK;
        }

        public static string GetLinkSYRERIXWebText()
        {
            // Compares exact culture names, so only "ru" and "ru-RU" get the first site; any other
            // culture, including other Russian ones, gets the second.
            if (Thread.CurrentThread.CurrentCulture.Name == "ru" || Thread.CurrentThread.CurrentCulture.Name == "ru-RU")
                return "www.toolmaker.example";

            return "www.toolmaker-global.example";
        }
        
        private void labelProductActivation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The flag is set before closing so it is already true when ShowDialog returns to the
            // caller.
            ActivationRequired = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each control gets its localized text, position and size from the form's resources.
        /// SuspendLayout and ResumeLayout make layout run once at the end rather than after every
        /// change.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AboutBox));
            linkLabelEMail = new LinkLabel();
            linkLabelWeb = new LinkLabel();
            labelBuild = new Label();
            labelProductVersion = new Label();
            linkLabelExtensions = new LinkLabel();
            linkLabelSYRERIXWeb = new LinkLabel();
            linkLabelClose = new LinkLabel();
            lblServerComponents = new Label();
            panel1 = new Panel();
            labelCopyright = new Label();
            labelProductActivation = new LinkLabel();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // linkLabelEMail
            // 
            linkLabelEMail.ActiveLinkColor = Color.FromArgb(133, 48, 70);
            linkLabelEMail.BackColor = Color.Transparent;
            resources.ApplyResources(linkLabelEMail, "linkLabelEMail");
            linkLabelEMail.LinkBehavior = LinkBehavior.AlwaysUnderline;
            linkLabelEMail.LinkColor = Color.FromArgb(57, 74, 146);
            linkLabelEMail.Name = "linkLabelEMail";
            linkLabelEMail.TabStop = true;
            linkLabelEMail.VisitedLinkColor = Color.FromArgb(57, 74, 146);
            linkLabelEMail.LinkClicked += linkLabelEMail_LinkClicked;
            // 
            // linkLabelWeb
            // 
            linkLabelWeb.ActiveLinkColor = Color.FromArgb(133, 48, 70);
            linkLabelWeb.BackColor = Color.Transparent;
            resources.ApplyResources(linkLabelWeb, "linkLabelWeb");
            linkLabelWeb.LinkBehavior = LinkBehavior.AlwaysUnderline;
            linkLabelWeb.LinkColor = Color.FromArgb(57, 74, 146);
            linkLabelWeb.Name = "linkLabelWeb";
            linkLabelWeb.TabStop = true;
            linkLabelWeb.VisitedLinkColor = Color.FromArgb(57, 74, 146);
            linkLabelWeb.LinkClicked += linkLabelWeb_LinkClicked;
            // 
            // labelBuild
            // 
            resources.ApplyResources(labelBuild, "labelBuild");
            labelBuild.BackColor = Color.Transparent;
            labelBuild.ForeColor = Color.White;
            labelBuild.Name = "labelBuild";
            // 
            // labelProductVersion
            // 
            resources.ApplyResources(labelProductVersion, "labelProductVersion");
            labelProductVersion.BackColor = Color.Transparent;
            labelProductVersion.ForeColor = Color.White;
            labelProductVersion.Name = "labelProductVersion";
            // 
            // linkLabelExtensions
            // 
            linkLabelExtensions.ActiveLinkColor = Color.FromArgb(133, 48, 70);
            linkLabelExtensions.BackColor = Color.Transparent;
            resources.ApplyResources(linkLabelExtensions, "linkLabelExtensions");
            linkLabelExtensions.LinkBehavior = LinkBehavior.AlwaysUnderline;
            linkLabelExtensions.LinkColor = Color.FromArgb(57, 74, 146);
            linkLabelExtensions.Name = "linkLabelExtensions";
            linkLabelExtensions.TabStop = true;
            linkLabelExtensions.VisitedLinkColor = Color.FromArgb(57, 74, 146);
            linkLabelExtensions.LinkClicked += linkLabelExtensions_LinkClicked;
            // 
            // linkLabelSYRERIXWeb
            // 
            linkLabelSYRERIXWeb.ActiveLinkColor = Color.FromArgb(133, 48, 70);
            resources.ApplyResources(linkLabelSYRERIXWeb, "linkLabelSYRERIXWeb");
            linkLabelSYRERIXWeb.BackColor = Color.Transparent;
            linkLabelSYRERIXWeb.LinkBehavior = LinkBehavior.AlwaysUnderline;
            linkLabelSYRERIXWeb.LinkColor = Color.FromArgb(57, 74, 146);
            linkLabelSYRERIXWeb.Name = "linkLabelSYRERIXWeb";
            linkLabelSYRERIXWeb.TabStop = true;
            linkLabelSYRERIXWeb.VisitedLinkColor = Color.FromArgb(57, 74, 146);
            linkLabelSYRERIXWeb.LinkClicked += linkLabelSYRERIXWeb_LinkClicked;
            // 
            // linkLabelClose
            // 
            linkLabelClose.ActiveLinkColor = Color.FromArgb(133, 48, 70);
            resources.ApplyResources(linkLabelClose, "linkLabelClose");
            linkLabelClose.BackColor = Color.Transparent;
            linkLabelClose.LinkBehavior = LinkBehavior.AlwaysUnderline;
            linkLabelClose.LinkColor = Color.FromArgb(57, 74, 146);
            linkLabelClose.Name = "linkLabelClose";
            linkLabelClose.TabStop = true;
            linkLabelClose.VisitedLinkColor = Color.FromArgb(57, 74, 146);
            linkLabelClose.LinkClicked += linkLabelClose_LinkClicked;
            // 
            // lblServerComponents
            // 
            resources.ApplyResources(lblServerComponents, "lblServerComponents");
            lblServerComponents.BackColor = Color.Transparent;
            lblServerComponents.ForeColor = Color.White;
            lblServerComponents.Name = "lblServerComponents";
            // 
            // panel1
            // 
            panel1.BackColor = Color.Transparent;
            panel1.Controls.Add(linkLabelSYRERIXWeb);
            panel1.Controls.Add(lblServerComponents);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // labelCopyright
            // 
            resources.ApplyResources(labelCopyright, "labelCopyright");
            labelCopyright.BackColor = Color.Transparent;
            labelCopyright.ForeColor = Color.White;
            labelCopyright.Name = "labelCopyright";
            // 
            // labelProductActivation
            // 
            labelProductActivation.ActiveLinkColor = Color.FromArgb(133, 48, 70);
            labelProductActivation.BackColor = Color.Transparent;
            resources.ApplyResources(labelProductActivation, "labelProductActivation");
            labelProductActivation.LinkBehavior = LinkBehavior.AlwaysUnderline;
            labelProductActivation.LinkColor = Color.FromArgb(57, 74, 146);
            labelProductActivation.Name = "labelProductActivation";
            labelProductActivation.TabStop = true;
            labelProductActivation.VisitedLinkColor = Color.FromArgb(57, 74, 146);
            labelProductActivation.LinkClicked += labelProductActivation_LinkClicked;
            // 
            // AboutBox
            // 
            AcceptButton = linkLabelClose;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = linkLabelClose;
            ControlBox = false;
            Controls.Add(labelProductActivation);
            Controls.Add(panel1);
            Controls.Add(linkLabelClose);
            Controls.Add(linkLabelExtensions);
            Controls.Add(labelCopyright);
            Controls.Add(labelProductVersion);
            Controls.Add(labelBuild);
            Controls.Add(linkLabelWeb);
            Controls.Add(linkLabelEMail);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutBox";
            ShowIcon = false;
            ShowInTaskbar = false;
            Load += AboutBox_Load;
            Click += AboutBox_Click;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
