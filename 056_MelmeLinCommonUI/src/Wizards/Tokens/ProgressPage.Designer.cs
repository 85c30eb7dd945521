using System;
using SYRERIX.Common.Tracing;

using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Common.UI.Localization;
using SYRERIX.WizardFramework;
using System.ComponentModel;
using SYRERIX.Common.UI;
using log4net;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public class ProgressPage : CustomPage
    {
        private static readonly ILog Logger;

        [Trace]
        static ProgressPage()
        {
            Logger = LogManager.GetLogger(typeof(ProgressPage).Name);
        }

        [Trace]
        public ProgressPage()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Gets wizard context
        /// </summary>
        [Trace]
        public TokenWizardContext WizardContext
        {
            get { return ((IWizard)(object)Wizard).TokenWizardContext; }
        }

        #endregion

        #region IDialogPage

        /// <summary>
        /// Called when page becomes active
        /// </summary>
        [Trace]
        public override void OnActive()
        {
            base.OnActive();

            StartProgress();

            Wizard.DisableButton(SYRERIX.WizardFramework.Wizard.EButtons.Cancel);
            Wizard.DisableButton(SYRERIX.WizardFramework.Wizard.EButtons.Next);
            Wizard.DisableButton(SYRERIX.WizardFramework.Wizard.EButtons.Finish);
            Wizard.DisableButton(SYRERIX.WizardFramework.Wizard.EButtons.Previous);

            this.Wizard.bCanClose = false;

            backgroundWorker1.RunWorkerAsync();
        }
        #endregion

        #region Events handlers

        [Trace]
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.DoAction();
            }
            catch (Exception ex)
            {
                Logger.Error("Error on DoWork", ex);
                this.WizardContext.Exception = ex;
            }
            
        }

        [Trace]
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            this.StopProgress();

            this.Wizard.bCanClose = true;
            this.Wizard.NextPage();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Do actions
        /// </summary>
        [Trace]
        protected virtual void DoAction()
        {

        }

        /// <summary>
        /// Start progress
        /// </summary>
        [Trace]
        protected void StartProgress()
        {
            _updateProgressBar.MarqueeAnimationSpeed = 50;
        }

        /// <summary>
        /// Stop progress
        /// </summary>
        [Trace]
        protected void StopProgress()
        {
            _updateProgressBar.MarqueeAnimationSpeed = 0;
        }

        /// <summary>
        /// Complete progress
        /// </summary>
        [Trace]
        protected void CompleteProgress()
        {
            this._updateProgressBar.Value = 100;
            this.StopProgress();
        }

        /// <summary>
        /// Cancel progress
        /// </summary>
        [Trace]
        protected void CancelProgress()
        {
            this._updateProgressBar.Value = 0;
            this.StopProgress();
        }

        /// <summary>
        /// Show current state
        /// </summary>
        [Trace]
        [OnGUIThread]
        public void ShowCurrentState(TokenCommand command)
        {
            ShowCurrentState(command.Name);
        }

        /// <summary>
        /// Show current state
        /// </summary>
        [Trace]
        [OnGUIThread]
        public void ShowCurrentState(string state)
        {
            try
            {
                state = ActionResources.ResourceManager.GetString(string.Format("TokenCommand_{0}", state)) ?? state;
            }
            catch (Exception)
            {
            }

            this.lblStateDescription.Text = state;
        }

        /// <summary>
        /// Gets the wizard handler
        /// </summary>
        [Trace]
        public IWizardHandler WizardHandler
        {
            get { return ((object)this.Wizard as IWizard).Handler; }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes resources
        /// </summary>
        /// <param name="disposing">true to dispose</param>
        [Trace]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes component
        /// </summary>
        [Trace]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressPage));
            this.label13 = new System.Windows.Forms.Label();
            this._updateProgressBar = new System.Windows.Forms.ProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lblStateDescription = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this.lblStateDescription);
            this.panelPlaceholder.Controls.Add(this._updateProgressBar);
            this.panelPlaceholder.Controls.Add(this.label13);
            resources.ApplyResources(this.panelPlaceholder, "panelPlaceholder");
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // _updateProgressBar
            // 
            resources.ApplyResources(this._updateProgressBar, "_updateProgressBar");
            this._updateProgressBar.Name = "_updateProgressBar";
            this._updateProgressBar.Step = 5;
            this._updateProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // lblStateDescription
            // 
            resources.ApplyResources(this.lblStateDescription, "lblStateDescription");
            this.lblStateDescription.Name = "lblStateDescription";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // ProgressPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ProgressPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.panelPlaceholder.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Some designer elements
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar _updateProgressBar;
        private System.Windows.Forms.Timer timer1;
        protected System.Windows.Forms.Label label13;
        public System.ComponentModel.BackgroundWorker backgroundWorker1;
        public System.Windows.Forms.Label lblStateDescription;
    }
}
