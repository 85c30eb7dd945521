/*
 * A wizard that gives its metadata, handler and token wizard context, and builds its confirmation
 * items from a TokenWizardContext.
 */
using System.Collections.Generic;
using MelmeLin.Common.UI.Wizards.Tokens;
using SYRERIX.WizardFramework;

namespace MelmeLin.Common.UI.Wizards
{
    public interface IWizard
    {
        WizardMetadata Metadata { get; }
        List<WizardConfirmationItem> GetComfirmationValues(TokenWizardContext context);
        IWizardHandler Handler { get; }
        TokenWizardContext TokenWizardContext { get; }
    }
}
