/*
 * Shows the enrollment parameters for the token's current applet as a two-column table of captions
 * and values, so the user can see them before they are applied. Each time the page becomes active,
 * it reads the parameters from the wizard's shared TokenWizardContext. It then clears the table
 * and rebuilds it row by row through AddInfo, which keeps a running row index. Validation defers
 * to the context's IsValid flag. Next jumps to SetAppletEnrollParamPage for Publish and Change
 * wizards, and Back first moves the context to the previous applet.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Locale;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Interfaces;
using SYRERIX.Common.Tracing;
using SYRERIX.WizardFramework;
using log4net;
using Messages = MelmeLin.Common.UI.Localization.Messages;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public class AppletEnrollParamInfoPage : CustomPage
    {
        [Trace]
        public AppletEnrollParamInfoPage():base()
        {
            InitializeComponent();

            _appletNameLocalizer = new TALAppletNameLocalizer();
        }

        #region Public properties

        /// <summary>
        /// Next free row in tableLayoutPanel1: UpdateUI resets it to 0 and each AddInfo call uses
        /// it and then adds one, so rows appear in call order.
        /// </summary>
        private int _lastRowIndex;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AppletEnrollParamInfoPage).Name);
        private readonly IAppletNameLocalizer _appletNameLocalizer;
        
        public TokenWizardContext WizardContext
        {
            // Relies on the hosting wizard implementing IWizard; otherwise the "as" cast yields
            // null and reading TokenWizardContext throws.
            [Trace]
            get { return (Wizard as IWizard).TokenWizardContext; }
        }

        private EnrollWizardAppletParams EnrollWizardAppletParam
        {
            [Trace]
            get { return WizardContext.GetVisualEnrollParams(); }
        }

        private IWizardHandler WizardHandler
        {
            [Trace]
            get { return (Wizard as IWizard).Handler; }
        }

        public string AppletName
        {
            [Trace]
            get { 
                // Matches the token's applet by GlobalId, ignoring case; First throws
                // InvalidOperationException if the token has no applet with the parameters'
                // AppletGlobalId.
                return WizardContext
                    .Token
                    .Applets
                    .First(a => string.Equals(a.GlobalId, EnrollWizardAppletParam.AppletGlobalId, StringComparison.InvariantCultureIgnoreCase))
                    .Name;
            }
        }

        #endregion

        #region Protected methods

        [Trace]
        public override void OnActive()
        {
            base.OnActive();

            // Rebuilt on every activation so the table follows the current applet, which can
            // change when the user moves back and forth between applets.
            UpdateUI(EnrollWizardAppletParam);
        }

        [Trace]
        private void UpdateUI(EnrollWizardAppletParams enrollWizardAppletParam)
        {
            _lastRowIndex = 0;
            // Clearing together with the index reset stops rows from piling up, or landing at
            // stale positions, when the page is activated again.
            tableLayoutPanel1.Controls.Clear();

            string appletName = _appletNameLocalizer.LocaleName(AppletName);

            labelHint.Text = Messages.AppletEnrollParamInfoPage_EnrollParametes;

            labelDescription.Text = string.Format(Messages.AppletEnrollParamInfoPage_EnrollParametersDescription,
                                                  appletName, enrollWizardAppletParam.Usage);

            AddInfo(Messages.AppletEnrollParamInfoPage_Application, appletName);

            AddInfo(Messages.AppletEnrollParamInfoPage_ApplicationInit, enrollWizardAppletParam.IsInitToken ? 
                string.Format(Messages.AppletEnrollParamInfoPage_Required, LocalizedEnumConverter.ConvertToString(enrollWizardAppletParam.InitType)) : 
                Messages.AppletEnrollParamInfoPage_NotRequired);

            AddInfo(Messages.AppletEnrollParamInfoPage_EnterLabel, enrollWizardAppletParam.ChangeLabel ? 
                Messages.AppletEnrollParamInfoPage_RequiredNoType : Messages.AppletEnrollParamInfoPage_NotRequired);

            AddInfo(Messages.AppletEnrollParamInfoPage_EnterUsage, enrollWizardAppletParam.ChangeUsage ? 
                Messages.AppletEnrollParamInfoPage_RequiredNoType : Messages.AppletEnrollParamInfoPage_NotRequired);

            if (enrollWizardAppletParam.UnlockUserPIN)
            {
                // Only the PUK unlock method colours the row red; any other method passes null and
                // keeps the default colours.
                var textColor = enrollWizardAppletParam.UserPinUnlockMethod == UserPinUnlockMethod.PUK ?
                    (Color?)Color.Red : null;

                AddInfo(Messages.AppletEnrollParamInfoPage_UnlockPIN,
                        !enrollWizardAppletParam.ResetUserPIN ? Messages.Common_Yes : Messages.Common_No,
                        textColor);
            }

            // The fingerprint row is added only when the authentication type includes biometrics.
            if (enrollWizardAppletParam.AuthType.ContainsBio())
            {
                AddInfo(Messages.AppletEnrollParamInfoPage_SaveFingerprints, enrollWizardAppletParam.RequireEnrollFingers ?
                    Messages.Common_Yes : Messages.AppletEnrollParamInfoPage_SaveCurrentFingerprints);
            }

            // A profile name is shown only when the init type is Profile and a profile object is
            // actually set.
            if (enrollWizardAppletParam.InitType == TokenInitializationType.Profile && enrollWizardAppletParam.InitProfile != null)
            {
                AddInfo(Messages.AppletEnrollParamInfoPage_UsedInitProfile, 
                    enrollWizardAppletParam.InitProfile.Name);
            }

            // Sync profile names are joined with ", ", so {"A", "B"} shows as "A, B"; the row is
            // left out when the array is null or empty.
            if (WizardContext.SyncProfiles != null && WizardContext.SyncProfiles.Length > 0)
            {
                AddInfo(Messages.AppletEnrollParamInfoPage_UsedEnrollProfile,
                        string.Join(", ", WizardContext.SyncProfiles));
            }
        }

        [Trace]
        public override bool OnValidate()
        {
            return WizardContext.IsValid;
        }

        [Trace]
        public override void OnNext(ref int NextIndex)
        {
            // For other wizard types NextIndex is left as the framework passed it, which keeps the
            // default next page.
            if (WizardContext.TokenWizardType == TokenWizardType.Publish ||
                WizardContext.TokenWizardType == TokenWizardType.Change)
            {
                NextIndex = Wizard.GetPageIndex(typeof(SetAppletEnrollParamPage).Name);
            }
        }

        [Trace]
        public override void OnPrev(ref int Steps)
        {
            // The context steps back before base.OnPrev runs, so the earlier page sees the
            // previous applet when it is activated.
            WizardContext.MovePrevApplet();
            base.OnPrev(ref Steps);
        }

        #endregion

        #region Private methods

        [Trace]
        private void AddInfo(string text, string value, Color? textColor = null)
        {
            // The caption label sizes itself to its text, while the value label fills its cell and
            // uses AutoEllipsis, so long values are cut off with "..." instead of widening the
            // table.
            var label = new System.Windows.Forms.Label
            {
                Text = text + ":",
                AutoSize = true,
                Dock = System.Windows.Forms.DockStyle.Fill,
                TextAlign = ContentAlignment.TopLeft
            };

            if (textColor.HasValue)
            {
                label.ForeColor = textColor.Value;
            }

            // The caption goes in column 0 and the value in column 1 of the same row, so each
            // AddInfo call yields exactly one table row.
            tableLayoutPanel1.Controls.Add(label, 0, _lastRowIndex);
                
            var valueLabel = new System.Windows.Forms.Label
            {
                AutoSize = false,
                AutoEllipsis = true,
                Dock = System.Windows.Forms.DockStyle.Fill,
                TextAlign = ContentAlignment.TopLeft,
                Text = value
            };

            if (textColor.HasValue)
            {
                valueLabel.ForeColor = textColor.Value;
            }

            tableLayoutPanel1.Controls.Add(valueLabel, 1, _lastRowIndex);

            _lastRowIndex++;
        }

        [Trace]
        protected override void Dispose( bool disposing )
        {
            // Releases the designer container only on an explicit dispose; the base class then
            // releases the rest.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Layout is suspended while controls are created and resumed with false at the end, so no
        /// layout pass runs partway through; sizes and positions come from the resource file
        /// through ApplyResources.
        /// </summary>
        [Trace]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AppletEnrollParamInfoPage));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHint
            // 
            resources.ApplyResources(this.labelHint, "labelHint");
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this.groupBox1);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // AppletEnrollParamInfoPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AppletEnrollParamInfoPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Components

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolTip toolTip1;

        #endregion
    }
}
