using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using MelmeLin.DiagInfo.Localization;

namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    partial class DiagInfoWizard
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof (DiagInfoWizard));
            SuspendLayout();
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            HorizontalBanner = Resources.HorizontalBanner;
            Name = "DiagInfoWizard";
            VerticalBanner = Resources.VerticalBanner;
            ResumeLayout(false);
        }

        #endregion
    }
}
