/*
 * Extension methods that look up the enrollment parameters for the applet named by an enroll
 * command in the wizard context.
 */
using System;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Common.UI.Wizards.Tokens;

namespace MelmeLin.Common.UI.Actions.CommandHandlers
{
    public static class TokenCommandHandlerContextExtensions
    {
        public static EnrollWizardAppletParams GetCurrentEnrollParams(this ITokenCommandHandlerContext context, 
            TokenWizardContext wizardContext)
        {
            // The soft cast turns any command that is not an EnrollCommandBase into null, so the
            // lookup returns null.
            var command = context.Command as EnrollCommandBase;
            return GetCurrentEnrollParams(context, wizardContext, command);
        }
        
        public static EnrollWizardAppletParams GetCurrentEnrollParams(this ITokenCommandHandlerContext context, 
            TokenWizardContext wizardContext, EnrollCommandBase command)
        {
            if(command == null || wizardContext == null || wizardContext.EnrollAppletParams == null)
                return null;

            // Matches applet ids case-insensitively with invariant culture and returns the first
            // match, or null when none matches.
            return wizardContext.EnrollAppletParams.FirstOrDefault(p => 
                String.Equals(p.AppletGlobalId, command.EnrollingAppletGlobalId, StringComparison.InvariantCultureIgnoreCase));
        } 
    }
}
