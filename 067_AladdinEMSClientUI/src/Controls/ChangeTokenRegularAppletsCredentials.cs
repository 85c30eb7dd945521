/*
 * Builds a dialog with one AppletChangeCredentialsControl for each applet entry, and gives each
 * control the token service, the token id and the unlock and deactivate callbacks. The controls
 * are handed to the base dialog through AddControls. An error raised by any child control is
 * reported through the addNotification callback. On a user-initiated close, the dialog refuses to
 * close until every applet is either skipped or changed. It then sends one completion notification
 * that lists the changed and skipped applet names, and the two id properties give callers the same
 * split.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common.Tokens;
using Aladdin.EMS.Client.UI.Controls.ChangeTokenCredentials;
using Aladdin.EMS.Client.UI.Localization;
using Aladdin.EMS.Common;
using SYRERIX.Common;
using SYRERIX.Common.UI;


namespace Aladdin.EMS.Client.UI.Controls
{
    internal class ChangeTokenRegularAppletsCredentials : ChangeTokenCredentialsDialog
    {
        private readonly ChangeTokenCredentialsInfo         _tokenInfo;
        private readonly ChangeTokenAppletCredentialsInfo[] _applets;
        private readonly ITokenService                      _tokenService;
        private readonly Func<string, bool>                 _unlockApplet;
        private readonly Action<int>                        _deactivateFlag;
        private readonly Action<ApplicationNotificationType, string, string, string, string, string> _addNotification;

        public ChangeTokenRegularAppletsCredentials()
        {
            // The parameterless constructor exists only for the designer; outside design mode it
            // throws.
            if (!DesignMode)
                throw new InvalidOperationException("Do not use default (empty) constructor!");
        }

        public ChangeTokenRegularAppletsCredentials(ChangeTokenCredentialsInfo tokenInfo, ChangeTokenAppletCredentialsInfo [] applets, ITokenService tokenService, Func<string, bool> unlockApplet, Action<int> deactivateFlag,
            Action<ApplicationNotificationType, string, string, string, string, string> addNotification)
        {
            // All six arguments are checked before InitializeComponent, so a bad argument is
            // caught before any layout work happens.
            tokenInfo.CheckNull("tokenInfo");
            applets.CheckNull("applets");
            tokenService.CheckNull("tokenService");
            unlockApplet.CheckNull("unlockApplet");
            deactivateFlag.CheckNull("deactivateFlag");
            addNotification.CheckNull("addNotification");

            InitializeComponent();

            _tokenInfo = tokenInfo;
            _applets = applets;
            _tokenService = tokenService;
            _unlockApplet = unlockApplet;
            _deactivateFlag = deactivateFlag;
            _addNotification = addNotification;

            InitializeTokenInfo(tokenInfo);

            // ToArray materialises the lazy Select once, so the handlers below are attached to the
            // same instances that AddControls shows. Re-enumerating the query would create new,
            // unsubscribed controls.
            var controls = _applets.Select(a => new AppletChangeCredentialsControl(_tokenService, _tokenInfo.TokenId, a, _unlockApplet, _deactivateFlag)
                {
                    Dock   = DockStyle.Fill,
                    Margin = new Padding(0, 0, 0, 5),
                })
                .ToArray();

            foreach (var control in controls) {
                control.CrededntialsStateChanged += ControlOnCrededntialsStateChanged;
                control.ChangeErrorOccurred      += ControlOnChangeErrorOccurred;
            }

            AddControls(controls.Cast<Control>().ToArray());
        }

        public string[] SkippedAppletIds
        {
            get { return CredentialControls.Cast<AppletChangeCredentialsControl>().Where(c => c.Skipped).Select(x => x.AppletId).ToArray(); }
        }


        public string[] ChangedAppletIds
        {
            // A control that is neither skipped nor changed appears in neither property.
            get { return CredentialControls.Cast<AppletChangeCredentialsControl>().Where(c => c.CrededntialsState == EAppletCredentialsState.Changed).Select(x => x.AppletId).ToArray(); }
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeTokenRegularAppletsCredentials));
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // ChangeTokenRegularAppletsCredentials
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "ChangeTokenRegularAppletsCredentials";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        private void ControlOnChangeErrorOccurred(object sender, ExceptionEventArgs exceptionEventArgs)
        {
            // A sender of any other type, or null, is dropped without a notification. The slots
            // are type, message, applet display name, token id, model name and an unused null.
            var control = sender as AppletChangeCredentialsControl;
            if (control != null)
                _addNotification(ApplicationNotificationType.TokenAppletChangeCredentialsError, exceptionEventArgs.Exception.GetExceptionMessage(), control.AppletDisplayName, _tokenInfo.TokenId, _tokenInfo.ModelName, null);
        }

        private void ControlOnCrededntialsStateChanged(object sender, EventArgs eventArgs)
        {

        }

        protected override string GroupName
        {
            get { return Resources.ChangeTokenCredentialsDialog_GroupNameApplet; }
        }

        protected override void FormClose(FormClosingEventArgs args)
        {
            // Closes started by the application, the owner form or Windows shutdown pass through
            // without the completeness check or the completion notification.
            if (args.CloseReason == CloseReason.ApplicationExitCall || args.CloseReason == CloseReason.FormOwnerClosing || args.CloseReason == CloseReason.WindowsShutDown)
                return; // exiting, let it go

            var childControls = CredentialControls.Cast<AppletChangeCredentialsControl>().ToArray();
            // Only the first incomplete applet is named. For example, with A changed and B and C
            // pending, the warning names B, and cancelling keeps the dialog open.
            var uncheked = childControls.FirstOrDefault(c => !c.Skipped && c.CrededntialsState != EAppletCredentialsState.Changed);

            if (uncheked != null) {
                MessageBox.Show(this, string.Format(Resources.ChangeCredentials_AlarmApplet, uncheked.AppletDisplayName), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                args.Cancel = true;
            }
            else {
                var skipped = childControls.Where(c => c.Skipped).Select(c => c.AppletDisplayName).ToArray();
                var changed = childControls.Where(c => c.CrededntialsState == EAppletCredentialsState.Changed).Select(c => c.AppletDisplayName).ToArray();
                // An empty list becomes "-". For example, with A and C changed and none skipped,
                // change is "A, C" and skip is "-".
                var skip = skipped.Any() ? string.Join(", ", skipped) : "-";
                var change = changed.Any() ? string.Join(", ", changed) : "-";

                // Here the token id and model name sit in the third and fourth slots, one earlier
                // than in the error notification.
                _addNotification(ApplicationNotificationType.TokenRegularAppletsChangeCredentialsCompleted, null, _tokenInfo.TokenId, _tokenInfo.ModelName, change, skip);
            }
        }
    }
}
