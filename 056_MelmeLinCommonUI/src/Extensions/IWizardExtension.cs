/*
 * Extension point that creates a Wizard from an application id, a name, an existing version and a
 * context.
 */
using System;
using SYRERIX.WizardFramework;

namespace MelmeLin.Common.UI.Extensions
{
    public interface IWizardExtension
    {
        Wizard CreateWizard(Guid appGuid, string appName, string existingVersion, WizardContext context);
    }
}
