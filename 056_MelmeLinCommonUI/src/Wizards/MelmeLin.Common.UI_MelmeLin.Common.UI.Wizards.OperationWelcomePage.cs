/*
 * On each activation, fills the welcome title and description from the host wizard's metadata, so
 * one page class serves any IWizard.
 */
using System.Windows.Forms;
using SYRERIX.Common;
using SYRERIX.WizardFramework;

namespace MelmeLin.Common.UI.Wizards
{
  public partial class OperationWelcomePage : WelcomePage
  {
    #region Constructors
    public OperationWelcomePage()
    {
      InitializeComponent();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Перерисовать.
    /// </summary>
    public override void OnActive()
    {
      base.OnActive();
      labelWelcome.Text = ((IWizard)Wizard).Metadata.WelcomeTitle;
      labelAbout.Text = ((IWizard)Wizard).Metadata.WelcomeDescription;
    }
    #endregion
  }
}
