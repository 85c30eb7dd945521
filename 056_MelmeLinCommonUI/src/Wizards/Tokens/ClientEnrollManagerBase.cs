using System;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Base of the enroll manager: the wizard's handler, context and parent window, and the events by
    /// which the manager tells its host what it is doing.
    /// </summary>
    public abstract class ClientEnrollManagerBase : IClientEnrollManager
    {
        public delegate void ShowTokenInfoDelegate(string text);
        public delegate void SetActionDelegate(string text, bool isError);
        public delegate void AddInfoDelegate(string text, string value);

        protected IWizardHandler m_WizardHandler;
        protected TokenWizardContext m_WizardContext;
        protected IWin32Window m_ParentForm;

        /// <summary>Token information line.</summary>
        public event ShowTokenInfoDelegate ShowTokenInfo;
        /// <summary>The current action, or an error.</summary>
        public event SetActionDelegate SetAction;
        /// <summary>A name and value row of token information.</summary>
        public event AddInfoDelegate AddInfo;
        /// <summary>PUK status text.</summary>
        public event Action<string> ShowPukStatus;
        /// <summary>Name of the state or command being carried out.</summary>
        public event Action<string> ShowCurrentState;
        /// <summary>Asks the host for an applet's init parameters (PIN, label, usage).</summary>
        public event Action<IWin32Window, EnrollWizardAppletParams> RequestAppletInitParams;

        public IWizardHandler WizardHandler
        {
            get { return m_WizardHandler; }
        }

        public TokenWizardContext WizardContext
        {
            get { return m_WizardContext; }
        }

        public IWin32Window ParentForm
        {
            get { return m_ParentForm; }
        }

        /// <summary>The error of the last step that failed, or null.</summary>
        public Exception LastException { get; protected set; }

        protected void OnShowTokenInfo(string text)
        {
            if (ShowTokenInfo != null)
                ShowTokenInfo(text);
        }

        protected void OnSetAction(string text, bool isError = false)
        {
            if (SetAction != null)
                SetAction(text, isError);
        }

        protected void OnAddInfo(string text, string value)
        {
            if (AddInfo != null)
                AddInfo(text, value);
        }

        protected void OnShowPukStatus(string statusText)
        {
            if (ShowPukStatus != null)
                ShowPukStatus(statusText);
        }

        public void OnShowCurrentState(TokenCommand command)
        {
            OnShowCurrentState(command.GetType().Name);
        }

        public void OnShowCurrentState(string command)
        {
            if (ShowCurrentState != null)
                ShowCurrentState(command);
        }

        protected virtual void OnRequestAppletInitParams(EnrollWizardAppletParams enrollParams)
        {
            if (RequestAppletInitParams != null)
                RequestAppletInitParams(m_ParentForm, enrollParams);
        }

        /// <summary>Token-level init parameters; none are asked here.</summary>
        protected virtual void OnRequestTokenInitParams(TokenWizardContext context)
        {
        }
    }
}
