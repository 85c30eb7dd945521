/*
 * A modal dialog for enrolling fingerprints. The user picks a finger and a reader in handsView and
 * presses Scan, which validates the choice and starts FingerPrintsEnrollController. The controller
 * later reports the finished template through TemplateDone, which stores it per finger and closes
 * the dialog with OK. External code can drive the same flow through the Start, Stop and
 * SelectFinger members. Controller callbacks and control updates are marshalled with InvokeAsync,
 * and closing the form unhooks the controller and stops it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Common;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;
using SYRERIX.Common.UI;
using log4net;
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;

namespace MelmeLin.CAPI.Adapter.UI
{
	public class FingerPrintsEnrollForm : Form, IFingePrintsControlBehavior, ISelectFingerBehavior
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(FingerPrintsEnrollForm));

		private readonly ITokenService _tokenService;
		private readonly FingerPrintsSettings _settings;
		private readonly FingerPrintsEnrollController _enrollController;
		/// <summary>
		/// Keyed by finger number, which is (int)EFinger + 1, so each finger holds at most one
		/// template.
		/// </summary>
		private Dictionary<int, IEnrollTemplate> _fingerEnrollTemplates;

		private IContainer components;
		private Button btnCancel;
		private Button btnScan;
		private Label label2;
		private GroupBox groupBox1;
		private Label lblFar;
		private Label label4;
		private Label lblQuality;
		private Label lblMaxFingers;
		private Label label5;
		private FingerPrintHandsView handsView;
		
		public IEnrollTemplate[] EnrollTemplates
		{
		    // Values come back in the dictionary's enumeration order, not sorted by finger.
		    get { return _fingerEnrollTemplates.Select(f => f.Value).ToArray(); }
            set
		    {
                // ToDictionary throws if two templates share a FingerIndex; the key uses the same
                // +1 offset as SelectFinger(EFinger).
                _fingerEnrollTemplates = value.ToDictionary(f => (int)f.FingerIndex + 1, f => f);
                UpdateExistTemplate(_fingerEnrollTemplates); 
		    }
		}

	    public IEnrollTemplate CurrentTemplate { get; private set; }

	    /// <summary>
	    /// Builds only the controls: no controller, settings or dictionary exist until the other
	    /// constructor runs.
	    /// </summary>
	    public FingerPrintsEnrollForm()
		{
			InitializeComponent();
		}

		public FingerPrintsEnrollForm(ITokenService tokenService, FingerPrintsSettings settings)
			: this()
		{
			_tokenService = tokenService;
			_settings = settings;

			_enrollController = new FingerPrintsEnrollController(_tokenService, _settings);
			_enrollController.OnTemplateDone += TemplateDone;
			// Controller progress text and preview images go straight to handsView, not through
			// this form.
			_enrollController.OnProcessInfo += handsView.SetProcessInfo;
		    _enrollController.ImagePreview = handsView.ImagePreview;
		    _enrollController.ClearImage = handsView.ClearImage;
			handsView.OnSelectedNumberFingerChanged += SelectedFingerNumberChanged;
			// Runs after the wiring because Init reads _settings and fills handsView with the
			// configured readers.
			Init();
		}

	    private void Init()
	    {
            _fingerEnrollTemplates = new Dictionary<int, IEnrollTemplate>();
            lblFar.Text = LocalizedEnumConverter.ConvertToString(_settings.FarLevel);
	        lblMaxFingers.Text = _settings.MaxFingers.ToString();
	        lblQuality.Text = _settings.ImageQuality.ToString();
            handsView.Init(_settings.Readers);
	    }

	    protected void UpdateExistTemplate(Dictionary<int, IEnrollTemplate> templates)
	    {
            handsView.UpdateByExistTemplate(templates);
            // Appends to the current title rather than replacing it; the third argument is empty
            // only when exactly one template exists.
            Text += string.Format(Localization.Messages.FingerPrintsEnrollForm_ScanStatus,
                templates.Count, _settings.MaxFingers, templates.Count == 1 ? string.Empty : Localization.Messages.FingerPrintsEnrollForm_ScanStatusLocalization);
        }

        private void btnScan_Click(object sender, EventArgs e)
		{
		    try
		    {
                // Cleared first so a rejected or failed attempt leaves CurrentTemplate null.
                CurrentTemplate = null;
		        if (!handsView.IsFingerSelected)
		        {
		            throw new Exception(Localization.Messages.FingerPrintsEnrollForm_SelectFinger);
		        }
		        if (handsView.SelectedReader == null)
		        {
                    throw new Exception(Localization.Messages.FingerPrintsEnrollForm_ScannerIsNotSelected);
                }
		        // Controls are locked before the overwrite prompt; declining the prompt unlocks
		        // them and starts nothing.
		        UpdateControlStates(true);
                if (_fingerEnrollTemplates.ContainsKey(handsView.SelectedFingerNumber)
                    && MessageBox.Show(this, Localization.Messages.FingerPrintsEnrollForm_OverrideTemplate, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    UpdateControlStates(false);
                    return;
                }
		        // Returns without a result; the template arrives later through TemplateDone.
		        _enrollController.Start(handsView.SelectedFingerNumber, handsView.SelectedReader);
		    }
		    catch (Exception ex)
		    {
		        logger.Debug("_enrollController.Start", ex);
                ErrorMessageBox.Show(this, ex, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                UpdateControlStates(false);
            }
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
		    try
		    {
		        DialogResult = DialogResult.Cancel;
		        Close();
		    }
		    catch (Exception ex)
		    {
		        logger.Debug("_enrollController.Stop", ex);
                ErrorMessageBox.Show(this, ex, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
		}

		private void TemplateDone(int fingerNumber, IEnrollTemplate template)
		{
            // The controller may raise this off the UI thread, so the body is queued to the form's
            // thread.
            this.InvokeAsync(() =>
            {
		        CurrentTemplate = template;                
				if (CurrentTemplate != null)
				{
					// A new scan of an enrolled finger replaces the stored template.
					if (_fingerEnrollTemplates.ContainsKey(fingerNumber))
					{
						_fingerEnrollTemplates[fingerNumber] = template;
					}
					else
					{
						_fingerEnrollTemplates.Add(fingerNumber, template);
					}
				}
				else
				{
					// On a null template the dictionary is left unchanged.
					MessageBox.Show(this, Localization.Messages.FingerPrintsEnrollForm_FingerCompareFailed ,
						Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

                // OK is set even after a failed compare, so callers must check CurrentTemplate for
                // null.
                DialogResult = DialogResult.OK;
                Close();
			});
		}

        private void FingerPrintsEnrollForm_Load(object sender, EventArgs e)
		{
            handsView.SetProcessInfo(Localization.Messages.FingerPrintsEnrollForm_ScanFinger, true);
            // Scan stays disabled until a finger is picked and SelectedFingerNumberChanged enables
            // it.
            btnScan.Enabled = false;
		}

        private void UpdateControlStates(bool isRun)
        {
            this.InvokeAsync(() =>
            {
                handsView.UpdateControlStates(isRun);
                // Redraws the enrolled-finger marks from the dictionary after every state change.
                handsView.UpdateByExistTemplate(_fingerEnrollTemplates);
                btnScan.Enabled = !isRun;
            });
        }

        #region Control Handlers
        private void SelectedFingerNumberChanged(int selectedFingerNumber)
        {
            // Enabled even with no reader selected; btnScan_Click rejects that case.
            btnScan.Enabled = true;
            if (handsView.SelectedReader == null)
            {
                return;
            }
            // Only readers that implement ISelectFingerBehavior are told about the selection.
            var behavior = handsView.SelectedReader as ISelectFingerBehavior;
                if (behavior == null)
                {
                    return;
                }
                behavior.SelectFinger(selectedFingerNumber);
            }
        #endregion

        #region ISelectFingerBehavior impl
        public void SelectFinger(int numberFinger)
        {
             this.InvokeAsync(() =>
            {
                handsView.SelectedFingerNumber = numberFinger;
            });
        }

        public void SelectFinger(EFinger finger)
        {
            // Same +1 mapping as the dictionary keys, so the first EFinger value becomes finger
            // number 1.
            SelectFinger((int)finger + 1);
        }
        #endregion

        #region IFingePrintsControlBehavior impl
        public void Start()
        {
            this.InvokeAsync(() =>
            {
                // Clicking the button reuses every check and prompt in btnScan_Click.
                btnScan.PerformClick();
            });
        }

        public void Stop()
        {
            this.InvokeAsync(() =>
            {
                btnCancel.PerformClick();
            });
        }
        #endregion

        private void FingerPrintsEnrollForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.InvokeAsync(() =>
            {
                //clear controller subscriptions
                try
                {
                    // Handlers are removed before Stop so callbacks raised during shutdown no
                    // longer reach this form.
                    _enrollController.OnTemplateDone -= TemplateDone;
                    _enrollController.OnProcessInfo -= handsView.SetProcessInfo;
                    _enrollController.ImagePreview = null;
                    handsView.OnSelectedNumberFingerChanged -= SelectedFingerNumberChanged;
                    _enrollController.Stop();
                }
                catch (Exception ex)
                {
                    logger.Debug("Enroll form !!!", ex);
                    // The exception is logged and rethrown on the UI thread.
                    throw;
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the controller is stopped in the
            // FormClosed handler.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, sizes and positions come from the form's resources; the Load and FormClosed
        /// handlers are attached here, and handsView starts with SelectedFingerNumber set to -1.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FingerPrintsEnrollForm));
            btnCancel = new Button();
            btnScan = new Button();
            label2 = new Label();
            groupBox1 = new GroupBox();
            lblMaxFingers = new Label();
            label5 = new Label();
            lblFar = new Label();
            label4 = new Label();
            lblQuality = new Label();
            handsView = new FingerPrintHandsView();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnScan
            // 
            resources.ApplyResources(btnScan, "btnScan");
            btnScan.Name = "btnScan";
            btnScan.UseVisualStyleBackColor = true;
            btnScan.Click += btnScan_Click;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(lblMaxFingers);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(lblFar);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(lblQuality);
            groupBox1.Controls.Add(label2);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // lblMaxFingers
            // 
            resources.ApplyResources(lblMaxFingers, "lblMaxFingers");
            lblMaxFingers.Name = "lblMaxFingers";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // lblFar
            // 
            resources.ApplyResources(lblFar, "lblFar");
            lblFar.Name = "lblFar";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // lblQuality
            // 
            resources.ApplyResources(lblQuality, "lblQuality");
            lblQuality.Name = "lblQuality";
            // 
            // handsView
            // 
            handsView.BackColor = SystemColors.Window;
            resources.ApplyResources(handsView, "handsView");
            handsView.Name = "handsView";
            handsView.SelectedFingerNumber = -1;
            // 
            // FingerPrintsEnrollForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            Controls.Add(handsView);
            Controls.Add(groupBox1);
            Controls.Add(btnScan);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FingerPrintsEnrollForm";
            FormClosed += FingerPrintsEnrollForm_FormClosed;
            Load += FingerPrintsEnrollForm_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
	}
}
