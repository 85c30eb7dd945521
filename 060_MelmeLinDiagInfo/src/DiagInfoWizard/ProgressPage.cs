/*
 * Runs diagnostic steps for each installed application, packs the collected output folder into a
 * zip file and deletes the folder, showing every step as a row in a two-column table with a status
 * icon. In interactive mode, OnActive starts a worker thread that runs Execute. The worker routes
 * every UI change through Sync, so the table and _lastRowIndex are only touched on the control's
 * thread. _stepResults collects the results, and OnValidate later hands them to the wizard
 * context. ExecuteUnattended runs the same steps with no UI and writes the results straight into
 * the context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MelmeLin.DiagInfo.Diagnostics;
using MelmeLin.DiagInfo.Diagnostics.Interfaces;
using MelmeLin.DiagInfo.Localization;
using SYRERIX.Common.Net35Extensions.UI;
using SYRERIX.WizardFramework;
using log4net;
using Messages = MelmeLin.DiagInfo.Localization.Messages;

namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    public class ProgressPage : CustomPage
    {
        /// <summary>
        /// Holds one entry named after each application, then one entry per step, then the archive
        /// and temporary-folder entries; it is cleared on every activation.
        /// </summary>
        private readonly List<DiagStepResult> _stepResults = new List<DiagStepResult>();
        /// <summary>
        /// Next free table row; it is reset and advanced only inside Sync callbacks.
        /// </summary>
        private int _lastRowIndex;

        public ProgressPage()
        {
            InitializeComponent();

            // Right padding equal to the scrollbar width keeps the 24-pixel icon column from being
            // covered once the table starts to scroll.
            var scrollBarWidth = SystemInformation.VerticalScrollBarWidth;
            tableLayoutPanel1.Padding = new Padding(0, 0, scrollBarWidth, 0);
            tableLayoutPanel1.BorderStyle = BorderStyle.Fixed3D;

            _zipLabel = null;
        }

        /// <summary>
        /// Gives the panel focus under the mouse so the wheel scrolls the table.
        /// </summary>
        private void tableLayoutPanel1_MouseEnter(object sender, EventArgs e)
        {
            tableLayoutPanel1.Focus();
        }

        private void SyncImpl(SyncDelegate d)
        {
            d();
        }

        /// <summary>
        /// Invoke is synchronous, so the worker waits until the UI thread has run the delegate
        /// before it goes on.
        /// </summary>
        private void Sync(SyncDelegate d)
        {
            if (InvokeRequired)
                Invoke(new SyncImplDelegate(SyncImpl), d);
            else
                SyncImpl(d);
        }

        public override void OnActive()
        {
            Wizard.DisableButton(Wizard.EButtons.NEXT);
            Wizard.DisableButton(Wizard.EButtons.FINISH);
            // Clears rows and results from an earlier run, so returning to this page starts from
            // an empty table.
            tableLayoutPanel1.Controls.Clear();
            tableLayoutPanel1.RowCount = 0;
            _stepResults.Clear();
            base.OnActive();
            var th = new Thread(Execute);
            th.Start();
        }

        private void Execute()
        {
            try
            {
                // The worker thread gets the application culture so that localized Messages text
                // and formatting match the UI.
                Thread.CurrentThread.CurrentCulture = Program.ApplicationCulture;
                Thread.CurrentThread.CurrentUICulture = Program.ApplicationCulture;

                Sync(() =>
                {
                    Cursor = Cursors.WaitCursor;
                    _lastRowIndex = 0;
                    // Cancel, Back and closing are blocked while steps run; the finally block
                    // restores them whatever the outcome.
                    Wizard.DisableButton(Wizard.EButtons.CANCEL);
                    Wizard.DisableButton(Wizard.EButtons.BACK);
                    Wizard.bCanClose = false;
                });

                var context = Wizard.Context as DiagInfoWizardContext;

                // Each run gets its own folder under the temp path; the diagnostic steps write
                // into it, and Finish zips it and then removes it.
                var diagTmpDir = Path.Combine(Path.GetTempPath(),
                                              "MelmeLin.DiagInfo_" + Path.GetRandomFileName());

                foreach (var installedAppInfo in context.InstalledAppInfo)
                {
                    ProcessAppInfo(installedAppInfo, context.DiagEngine, diagTmpDir);
                }

                Finish(diagTmpDir, context.OutFileName);

                // Next and Finish are enabled only when every step and the archive phase finished
                // without an exception escaping; otherwise they stay disabled from OnActive.
                Sync(() => Wizard.EnableButton(Wizard.EButtons.NEXT));
                Sync(() => Wizard.EnableButton(Wizard.EButtons.FINISH));
            }
            catch (Exception ex)
            {
                Sync(() => ErrorMessageBox2.Show(this, ex, Localization.Messages.I_EAP_DIAG_ERROR, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Error));
            }
            finally
            {
                Sync(() =>
                {
                    Cursor = Cursors.Default;
                    Wizard.bCanClose = true;
                    Wizard.EnableButton(Wizard.EButtons.CANCEL);
                    Wizard.EnableButton(Wizard.EButtons.BACK);
                });
            }
        }

        /// <summary>
        /// Runs on the caller's thread with no table, so save progress is only logged; any earlier
        /// StepResults list in the context is replaced.
        /// </summary>
        public static void ExecuteUnattended(WizardContext context)
        {
            Thread.CurrentThread.CurrentCulture = Program.ApplicationCulture;
            Thread.CurrentThread.CurrentUICulture = Program.ApplicationCulture;
            
            var wizardContext = context as DiagInfoWizardContext;

            var diagTmpDir = Path.Combine(Path.GetTempPath(),
                                          "MelmeLin.DiagInfo_" + Path.GetRandomFileName());

            wizardContext.StepResults = new List<DiagStepResult>();
            foreach (var installedAppInfo in wizardContext.InstalledAppInfo)
            {
                ProcessAppInfoUnattended(installedAppInfo, wizardContext.DiagEngine, diagTmpDir,
                                         wizardContext.StepResults);
            }

            ZipStep.Execute(diagTmpDir, wizardContext.OutFileName, ZipOnAddProgress, ZipOnSaveProgressUnattended,
                            wizardContext.StepResults);
            DeleteTemporaryFolderStep.Execute(diagTmpDir, wizardContext.StepResults);
        }

        private void Finish(string srcDir, string dstFile)
        {
            // Post-increment passes the current row to the bold header and moves the index to the
            // row below.
            Sync(() => CreateAppInfo(Messages.I_EAP_DIAG_SAVE_RESULTS_NAME, _lastRowIndex++));

            SaveZip(srcDir, dstFile);
            DeleteTmpFolder(srcDir);
        }

        private void SaveZip(string srcDir, string dstFile)
        {
            Sync(() =>
                {
                    // The archive row's label and its original text are captured so the
                    // save-progress handler can rebuild "text - N %" each time instead of
                    // appending to the text again and again.
                    CreateRecord(Messages.I_EAP_DIAG_ARCHIVE_STEP, _lastRowIndex);
                    _zipLabel = tableLayoutPanel1.GetControlFromPosition(0, _lastRowIndex) as Label;
                    if (_zipLabel != null)
                        _zipLabelText = _zipLabel.Text;
                }
                );

            // ZipStep raises save events on this worker thread, which is why ZipOnSaveProgress
            // goes through Sync to update the label.
            var r = ZipStep.Execute(srcDir, dstFile, ZipOnAddProgress, ZipOnSaveProgress, _stepResults);

            var image = GetDiagResultImage(r);
            var resultText = r.GetAttentionText();
            Sync(() =>
                {
                    // The index advances only after the icon is drawn, so CreateRecord and
                    // DrawActionImage address the same row.
                    DrawActionImage(image, resultText, _lastRowIndex);
                    _lastRowIndex++;
                }
                );
        }

        private static void ZipOnAddProgress(object sender, Ionic.Zip.AddProgressEventArgs addProgressEventArgs)
        {
            Logger.DebugFormat("{0} {1}", addProgressEventArgs.EventType, addProgressEventArgs.BytesTransferred);
        }

        /// <summary>
        /// Static variant for unattended runs: it logs each written entry and touches no UI.
        /// </summary>
        private static void ZipOnSaveProgressUnattended(object sender,
                                                        Ionic.Zip.SaveProgressEventArgs saveProgressEventArgs)
        {
            // Only the event after each entry is written is handled; all other save phases are
            // ignored.
            if (saveProgressEventArgs.EventType != Ionic.Zip.ZipProgressEventType.Saving_AfterWriteEntry)
                return;
            Logger.DebugFormat("ZipSaving '{0}'",
                               saveProgressEventArgs.CurrentEntry == null
                                  ? "unknown"
                                  : saveProgressEventArgs.CurrentEntry.FileName);
        }

        private void ZipOnSaveProgress(object sender, Ionic.Zip.SaveProgressEventArgs saveProgressEventArgs)
        {
            if (saveProgressEventArgs.EventType != Ionic.Zip.ZipProgressEventType.Saving_AfterWriteEntry)
                return;
            Logger.DebugFormat("ZipSaving '{0}'",
                               saveProgressEventArgs.CurrentEntry == null
                                  ? "unknown"
                                  : saveProgressEventArgs.CurrentEntry.FileName);

            // Null when no label was found at the archive row, in which case only the log line is
            // written.
            if (_zipLabel == null)
                return;
            var msg = _zipLabelText;
            if (saveProgressEventArgs.EntriesTotal != 0)
            {
                int percent;
                // Finishing is pinned to exactly 100; otherwise the value is truncated, e.g. 3 of
                // 7 entries gives 0.428…×100 = 42.8, shown as 42.
                if (saveProgressEventArgs.EntriesSaved == saveProgressEventArgs.EntriesTotal)
                {
                    percent = 100;
                }
                else
                {
                    percent = (int)((saveProgressEventArgs.EntriesSaved * 1.0 / saveProgressEventArgs.EntriesTotal) * 100);
                }
                var txt = string.Format(" - {0} %", percent);
                // Gives, for example, "<label text> - 42 %", or just " - 42 %" when the captured
                // text is empty.
                if (!string.IsNullOrEmpty(msg))
                    msg += txt;
                else
                    msg = txt;
            }
            Sync(() =>
            {
                // Checked again on the UI thread before the label is written.
                if (_zipLabel != null)
                    _zipLabel.Text = msg;
            });
        }

        private void DeleteTmpFolder(string srcDir)
        {
            Sync(() => CreateRecord(Messages.I_EAP_DIAG_DELETE_TEMPRORARY_FOLDER_STEP_NAME, _lastRowIndex));
            // The step adds its own result to _stepResults; the returned value only picks the icon
            // and tooltip.
            var result = DeleteTemporaryFolderStep.Execute(srcDir, _stepResults);
            var image = GetDiagResultImage(result);
            var resultText = result.GetAttentionText();
            Sync(() =>
                {
                    DrawActionImage(image, resultText, _lastRowIndex);
                    _lastRowIndex++;
                }
                );
        }

        private void ProcessAppInfo(InstalledAppInfo info, DiagEngine diagEngine, string outDir)
        {
            // An entry named after the application precedes that application's step results,
            // mirroring the bold header row.
            _stepResults.Add(new DiagStepResult(info.Name));

            Sync(() =>
                {
                    CreateAppInfo(info.Name, _lastRowIndex);
                    _lastRowIndex++;
                }
                );

            foreach (var diagStep in diagEngine.CreateDiagSteps(info, outDir))
            {
                // A per-iteration copy, because the lambdas below capture it and must see this
                // step rather than a later one.
                var step = diagStep;

                // The row shows the wait image while the step runs; the same row index later gets
                // the final icon.
                Sync(() => CreateRecord(step.Name, _lastRowIndex));
                // Pre-created so that, if Execute throws, there is still a result to attach the
                // error to and the loop goes on to the next step.
                var r = new DiagStepResult(step.Name);
                try
                {
                    r = step.Execute();
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    r.AddSubResult(new ErrorSubResult(
                        string.Format(Messages.I_EAP_DIAG_ERROR_EXECUTE_STEP_FORMAT,step.Name), e));
                }
                _stepResults.Add(r);

                var image = GetDiagResultImage(r);
                var resultText = r.GetAttentionText();
                Sync(() => 
                    {
                        DrawActionImage(image, resultText, _lastRowIndex);
                        _lastRowIndex++;
                    }
                );
            }
        }

        private static void ProcessAppInfoUnattended(InstalledAppInfo info, DiagEngine diagEngine, string outDir,
                                                    List<DiagStepResult> stepResults)
        {
            // Same per-application flow as ProcessAppInfo, without table rows.
            stepResults.Add(new DiagStepResult(info.Name));

            foreach (var diagStep in diagEngine.CreateDiagSteps(info, outDir))
            {
                var step = diagStep;

                var r = new DiagStepResult(step.Name);
                try
                {
                    r = step.Execute();
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    r.AddSubResult(new ErrorSubResult(
                        string.Format(Messages.I_EAP_DIAG_ERROR_EXECUTE_STEP_FORMAT,step.Name), e));
                }
                stepResults.Add(r);
            }
        }

        private void CreateRecord(string name, int index)
        {
            // When the index lies past the current rows, a row is added that copies the first
            // row's style, which the designer sets to AutoSize.
            if (tableLayoutPanel1.RowCount <= index)
            {
                tableLayoutPanel1.RowStyles.Add(new RowStyle(tableLayoutPanel1.RowStyles[0].SizeType,
                                                             tableLayoutPanel1.RowStyles[0].Height));
                tableLayoutPanel1.RowCount += 1;
            }
            var l = new Label();
            l.Text = name;
            l.AutoSize = true;
            var margin = l.Margin;
            // A 25-pixel left margin indents step labels under the bold application headers.
            margin.Left = 25;
            l.Margin = margin;
            tableLayoutPanel1.Controls.Add(l, 0, index);

            // Reuses the image of the hidden wait picture box; the finished step later replaces it
            // with an OK, warning or error image.
            var p = new PictureBox { Image = pictureBoxWait.Image };
            tableLayoutPanel1.Controls.Add(p, 1, index);
            // Keeps the newest row visible as the table grows.
            tableLayoutPanel1.ScrollControlIntoView(p);
        }

        private void CreateAppInfo(string text, int index)
        {
            if (tableLayoutPanel1.RowCount <= index)
            {
                tableLayoutPanel1.RowStyles.Add(new RowStyle(tableLayoutPanel1.RowStyles[0].SizeType,
                                                             tableLayoutPanel1.RowStyles[0].Height));
                tableLayoutPanel1.RowCount += 1;
            }
            var l = new Label();
            l.Text = text;
            l.AutoSize = true;
            // Header rows get no picture box in column 1, so DrawActionImage does nothing for
            // them.
            l.Font = new Font(l.Font, FontStyle.Bold);
            tableLayoutPanel1.Controls.Add(l, 0, index);
            tableLayoutPanel1.ScrollControlIntoView(l);
        }

        private void DrawActionImage(Image image, string resultText, int idx)
        {
            // Returns null for header rows or empty cells, in which case nothing is drawn.
            var p = tableLayoutPanel1.GetControlFromPosition(1, idx) as PictureBox;
            if (p != null)
            {
                p.Image = image;
                if (!string.IsNullOrEmpty(resultText))
                {
                    toolTip1.SetToolTip(p, resultText);
                }
            }
        }

        /// <summary>
        /// Errors take precedence, then skips, then successes: 1 error with 5 successes shows the
        /// error icon, and a result with no sub-results shows the warning icon.
        /// </summary>
        private Image GetDiagResultImage(DiagStepResult result)
        {
            if (result.ErrorCount > 0) return pictureBoxError.Image;
            if (result.SkipCount > 0) return pictureBoxWarning.Image;
            if (result.SuccessCount > 0) return pictureBoxOK.Image;
            return pictureBoxWarning.Image;
        }

        public override bool OnValidate()
        {
            (Wizard.Context as DiagInfoWizardContext).StepResults = _stepResults;
            return base.OnValidate();
        }

        #region Implementation

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ProgressPage).Name);

        private delegate void SyncDelegate();

        private delegate void SyncImplDelegate(SyncDelegate d);

        #endregion

        #region WinForms
        /// <summary>
        /// Set in SaveZip and read by ZipOnSaveProgress; null until the archive row exists.
        /// </summary>
        private Label _zipLabel;
        private string _zipLabelText;
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressPage));
            this.pictureBoxOK = new System.Windows.Forms.PictureBox();
            this.pictureBoxError = new System.Windows.Forms.PictureBox();
            this.pictureBoxWait = new System.Windows.Forms.PictureBox();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWait)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.labelHint, "labelHint");
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.panelPlaceholder.Controls.Add(this.tableLayoutPanel1);
            this.panelPlaceholder.Controls.Add(this.pictureBoxWarning);
            this.panelPlaceholder.Controls.Add(this.pictureBoxOK);
            this.panelPlaceholder.Controls.Add(this.pictureBoxError);
            this.panelPlaceholder.Controls.Add(this.pictureBoxWait);
            this.pictureBoxOK.Image = global::MelmeLin.DiagInfo.Localization.Resources.Ok;
            resources.ApplyResources(this.pictureBoxOK, "pictureBoxOK");
            this.pictureBoxOK.Name = "pictureBoxOK";
            this.pictureBoxOK.TabStop = false;
            this.pictureBoxError.Image = global::MelmeLin.DiagInfo.Localization.Resources.Error;
            resources.ApplyResources(this.pictureBoxError, "pictureBoxError");
            this.pictureBoxError.Name = "pictureBoxError";
            this.pictureBoxError.TabStop = false;
            this.pictureBoxWait.Image = global::MelmeLin.DiagInfo.Localization.Resources.Wait;
            resources.ApplyResources(this.pictureBoxWait, "pictureBoxWait");
            this.pictureBoxWait.Name = "pictureBoxWait";
            this.pictureBoxWait.TabStop = false;
            this.pictureBoxWarning.Image = global::MelmeLin.DiagInfo.Localization.Resources.Warning;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.MouseEnter += new System.EventHandler(this.tableLayoutPanel1_MouseEnter);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ProgressPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.panelPlaceholder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWait)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);
        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxOK;
        private System.Windows.Forms.PictureBox pictureBoxError;
        private System.Windows.Forms.PictureBox pictureBoxWait;
        private System.Windows.Forms.PictureBox pictureBoxWarning;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolTip toolTip1;
        #endregion
    }
}
