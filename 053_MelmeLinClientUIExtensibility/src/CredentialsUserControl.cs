/*
 * Base control for credential-entry controls. Subclasses call CredentialsChanged to raise
 * OnCredentialsChanged through Helpers and may override ControlKey, which returns null by default.
 */
using System;
using System.ComponentModel;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common;

namespace MelmeLin.Client.UI.Extensibility
{
    public class CredentialsUserControl : FocusedUserControl
    {
        public CredentialsUserControl()
        {
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CredentialsUserControl));
            this.SuspendLayout();
            // 
            // CredentialsUserControl
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "CredentialsUserControl";
            this.ResumeLayout(false);

        }

        public event EventHandler OnCredentialsChanged;

        public virtual string ControlKey
        {
            get { return null; }
        }

        protected void CredentialsChanged()
        {
            Helpers.RaiseEventSyncAndSafe(OnCredentialsChanged, this);
        }
    }
}
