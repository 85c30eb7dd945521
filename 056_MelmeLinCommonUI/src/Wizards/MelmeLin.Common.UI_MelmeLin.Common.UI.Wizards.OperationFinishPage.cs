/*
 * Shows the last page of a wizard in a view derived from the shared token wizard context. By
 * default, GetCurrentViewType picks one of four views. Each activation computes that view once and
 * passes it first to UpdateView, which sets texts, colours, link visibility and the Cancel button.
 * It then passes it to ShowImage, which places the warning images or shifts the links. After an
 * error report, the continue text and Cancel return to normal only when the user opens the report
 * from its link.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Common.UI.Wizards.Tokens;
using SYRERIX.Common;
using SYRERIX.Common.UI;
using SYRERIX.Common.Net35Extensions.UI;
using SYRERIX.WizardFramework;
using MelmeLin.Common.UI.Reports;

namespace MelmeLin.Common.UI.Wizards
{
  public partial class OperationFinishPage : FinishPage
  {
    #region Constructors
    public OperationFinishPage()
    {
      InitializeComponent();
      // Must follow InitializeComponent, which creates the two picture boxes that InitPictureBoxes
      // nests.
      InitPictureBoxes();
    }
    #endregion

    #region Fields
    /// <summary>
    /// Текст кнопки продолжения работы
    /// </summary>
    private string _savedLabelContinueText;
    #endregion

    #region Properties
    public TokenWizardContext WizardContext
    {
      get
      {
        return ((IWizard)Wizard).TokenWizardContext;
      }
    }

    public IWizardHandler WizardHandler
    {
        get
        {
            return ((IWizard)Wizard).Handler;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Перерисовать.
    /// </summary>
    public override void OnActive()
    {
      base.OnActive();

    FinishPageViewType viewType = GetCurrentViewType();

      UpdateView(viewType);
      ShowImage(viewType);
    }

    /// <summary>
    /// Настойка вида
    /// </summary>
    protected virtual void UpdateView(FinishPageViewType viewType)
    {
      // Saved before the ErrorSyncReport branch overwrites labelContinue, so the sync report link
      // handler can put the original text back.
      _savedLabelContinueText = labelContinue.Text;

      lnkShowExceptionDetails.Visible = (viewType == FinishPageViewType.Exception);
      lnkShowSyncReport.Visible = viewType.IsSyncReport();

      if (viewType == FinishPageViewType.Success)
      {
        labelThankyou.Text = ((IWizard)Wizard).Metadata.FinishTitle;
        labelCompletedText.Text = ((IWizard)Wizard).Metadata.FinishDescription;
      }

      if (viewType == FinishPageViewType.Exception)
      {
        labelThankyou.Text = Localization.Messages.OperationFinishPage_WizardError;
        labelCompletedText.Text = ExceptionHelper.GetExceptionMessage(WizardContext.Exception);
      }
      // Red marks a report with errors; every other view uses blue.
      lnkShowSyncReport.LinkColor = (viewType == FinishPageViewType.ErrorSyncReport) ? System.Drawing.Color.Red : System.Drawing.Color.Blue;
      labelCompletedText.ForeColor = (viewType == FinishPageViewType.Exception) ? System.Drawing.Color.Red : System.Drawing.SystemColors.ControlText;

      // An error report appends the link text to the continue prompt and disables Cancel until the
      // report link has been clicked.
      if (viewType == FinishPageViewType.ErrorSyncReport)
      {
        labelContinue.Text = Localization.Messages.OperationFinishPage_Click + lnkShowSyncReport.Text;
        Wizard.DisableButton(SYRERIX.WizardFramework.Wizard.EButtons.Cancel);
      }

      // The handler null test comes first, so the && chain stops before any handler member is
      // read; the link shows only when all five conditions hold.
      lnkShowNormativeDocuments.Visible =
        WizardHandler != null &&
        WizardHandler.IsAdminContext &&
        WizardContext.UseCryptoDeviceLicense &&
        WizardHandler.GetAccessForMethod("GetNormativeDocuments") &&
        WizardContext.NormativeDocumentsCount > 0;
    }

    /// <summary>
    /// Получить текущий вид
    /// </summary>
    /// <returns></returns>
    protected virtual FinishPageViewType GetCurrentViewType()
    {
      // Checked in priority order: report with errors, any report, no exception, exception. A
      // context holding both a sync report and an exception therefore gets a sync report view.
      if (WizardContext.SyncReport != null && WizardContext.SyncReport.HasErrors)
        return FinishPageViewType.ErrorSyncReport;

      if (WizardContext.SyncReport != null)
        return FinishPageViewType.SyncReport;

      if (WizardContext.Exception == null)
        return FinishPageViewType.Success;

      return FinishPageViewType.Exception;
    }


    /// <summary>
    /// Устанавливает изображения в зависимости от отчета и его содержимого
    /// </summary>
    /// <param name="viewType"></param>
    protected void ShowImage (FinishPageViewType viewType)
    {
      syncPictureBox.Visible = viewType == FinishPageViewType.ErrorSyncReport;
      childPictureBox.Visible = viewType == FinishPageViewType.ErrorSyncReport;

      // Without the warning images, both links move left to the picture box's position so no gap
      // remains.
      if (viewType != FinishPageViewType.ErrorSyncReport)
      {
        lnkShowExceptionDetails.Left = syncPictureBox.Left;
        lnkShowSyncReport.Left = syncPictureBox.Left;

        return;
      }

      syncPictureBox.Image = Localization.Resources.warning;
      // The sandglass resource is converted with ToBitmap and shown in the child box over the
      // warning image.
      childPictureBox.Image = Localization.Resources.Sandglass.ToBitmap();
    }

    /// <summary>
    /// Размещает вложенное изображение поверх основного
    /// </summary>
    private void InitPictureBoxes ()
    {
      // As a child control of the sync box, the overlay is positioned relative to it and its
      // transparent background shows the parent's image. It is pinned to the bottom-right corner:
      // a 48x48 parent with a 16x16 child gives location (32, 32).
      syncPictureBox.Controls.Add(childPictureBox);
      childPictureBox.Location = new System.Drawing.Point(syncPictureBox.Width - childPictureBox.Width, syncPictureBox.Height - childPictureBox.Height);
      childPictureBox.BackColor = System.Drawing.Color.Transparent;
    }
    #endregion

    #region Event handlers

    private void lnkShowSyncReport_LinkClicked (object sender, LinkLabelLinkClickedEventArgs e)
    {
      if (WizardContext.SyncReport != null)
      {
        SyncReportGenerator.ShowReportViewerImpl(WizardContext.SyncReport);

        labelContinue.Text = _savedLabelContinueText;
        Wizard.EnableButton(SYRERIX.WizardFramework.Wizard.EButtons.Cancel);
      }
    }

    private void lnkShowExceptionDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      if (WizardContext.Exception != null)
        ErrorMessageBox2.Show(WizardContext.Exception, Localization.Messages.OperationFinishPage_WizardErrorDetails, Localization.Messages.OperationFinishPage_Error);
    }

    private void lnkShowNormativeDocuments_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      if (WizardContext.UseCryptoDeviceLicense && WizardContext.NormativeDocumentsCount > 0)
      {
        // The dialog is modal and owned by this page; the using block disposes it once ShowDialog
        // returns.
        using (var form = new Tokens.NormativeDocumentsDialog(((IWizard)Wizard).Handler, WizardContext.ClientContextId))
          form.ShowDialog(this);
      }
    }
    #endregion
  }
}
