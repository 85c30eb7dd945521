/*
 * Holds the texts a wizard shows on its welcome, confirmation and finish pages.
 */
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards
{
  public class WizardMetadata
  {
    public WizardMetadata()
    {
      // Only ConfirmParameters gets a default; all other texts stay null until set.
      ConfirmParameters = Messages.WizardMetadata_ConfirmParameters;
    }
    public string WizardName { get; set; }
    public string FinishTitle { get; set; }
    public string FinishDescription { get; set; }
    public string ConfirmDescription { get; set; }
    public string ConfirmParameters { get; set; }
    public string WelcomeTitle { get; set; }
    public string WelcomeDescription { get; set; }
  }
}
