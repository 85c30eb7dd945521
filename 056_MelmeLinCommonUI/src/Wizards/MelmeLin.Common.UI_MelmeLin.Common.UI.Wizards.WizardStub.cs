/*
 * Minimal wizard that only carries a handler, a token wizard context and fixed parameter texts, so
 * pages reading these through IWizard can run inside it.
 */
using System.Collections.Generic;
using SYRERIX.WizardFramework;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards.Tokens;

namespace MelmeLin.Common.UI.Wizards
{
  public partial class WizardStub : Wizard, IWizard
  {
    /// <summary>
    /// The initializer leaves ConfirmParameters unset, so it keeps the default from the
    /// WizardMetadata constructor; the same instance is returned on every Metadata read.
    /// </summary>
    private readonly WizardMetadata m_Metadata = new WizardMetadata
      {
        WizardName = Messages.WizardStub_Parameters,
        WelcomeTitle = Messages.WizardStub_Parameters,
        WelcomeDescription = Messages.WizardStub_ParametersDescription,
        ConfirmDescription = Messages.WizardStub_ConfirmParameters,
        FinishTitle = Messages.WizardStub_ParametersFinish,
        FinishDescription = Messages.WizardStub_ParametersFinishDescription
      };

    public WizardStub(IWizardHandler wizardHandler, TokenWizardContext tokenWizardContext)
    {
      Handler = wizardHandler;
      TokenWizardContext = tokenWizardContext;
    }
        
    public WizardMetadata Metadata
    {
      get { return m_Metadata; }
    }

    /// <summary>
    /// Always returns a new empty list, whatever the context.
    /// </summary>
    public List<WizardConfirmationItem> GetComfirmationValues(TokenWizardContext context)
    {
      return new List<WizardConfirmationItem>();
    }

    public IWizardHandler Handler { get; private set; }
    public TokenWizardContext TokenWizardContext { get; private set; }
  }
}
