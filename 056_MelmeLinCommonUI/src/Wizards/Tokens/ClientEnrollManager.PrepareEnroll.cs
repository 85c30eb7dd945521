using System;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using Localization = MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public partial class ClientEnrollManager
    {
        /// <summary>
        /// Starts the enroll action on the server for the token of the context, takes the applet
        /// parameters of the enroll profile, checks the admin session and the token lock, and decides
        /// per applet which parameters the user has to set. A failure is kept in LastException.
        /// </summary>
        public bool PrepareEnroll()
        {
            try
            {
                LastException = null;
                var serverToken = GetServerToken(m_WizardContext.Token);
                OnShowTokenInfo(serverToken.GenericLabel);
                OnAddInfo(Localization.Messages.Common_TokenId, serverToken.GlobalId);

                var actionParams = new EnrollActionParams(serverToken, m_WizardContext.UserId)
                {
                    EnrollForChange = m_WizardContext.TokenWizardType == TokenWizardType.Change,
                    ClientContextId = m_WizardContext.ClientContextId
                };
                m_WizardContext.ActionDataToClient = m_WizardHandler.BeginAction(actionParams);

                var enrollActionContext = ((ActionData)m_WizardContext.ActionDataToClient).TypedContext<EnrollTokenActionContext>();
                m_WizardContext.EnrollAppletParams = (enrollActionContext.EnrollAppletParams ?? new EnrollAppletParams[0])
                    .Select(a => new EnrollWizardAppletParams(a)).ToArray();

                CheckAdminSession();
                foreach (var a in m_WizardContext.EnrollAppletParams)
                    a.EnrollParamType = GetEnrollParamType(a);
                m_WizardContext.IsValid = true;
                m_WizardContext.PreEnrollDataLoaded = true;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(@"Error on PrepareEnroll", ex);
                LastException = ex;
                m_WizardContext.Exception = ex;
                m_WizardContext.IsValid = false;
                OnSetAction(SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(ex), true);
                return false;
            }
        }

        /// <summary>
        /// Runs the enroll extension that a plug-in registered under "TOKEN_ENROLL_EXTENSION", if any.
        /// </summary>
        private void ExecuteEnrollExtensionImpl()
        {
            var extensionManager = m_WizardHandler.ExtensionManager;
            var extension = extensionManager == null ? null : extensionManager.GetExtension<IEnrollWizardExtension>("TOKEN_ENROLL_EXTENSION");
            if (extension != null)
                extension.ExecuteEnrollExtension(this);
        }
    }
}
