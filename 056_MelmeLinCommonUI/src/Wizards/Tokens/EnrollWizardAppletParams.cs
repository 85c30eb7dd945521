/*
 * Extends EnrollAppletParams with settings used only by the wizard: PIN unlock and reset choices,
 * the PUK code, fingerprint enrollment, and a slot for an exception from opening an admin session.
 */
using MelmeLin.Admin.Interfaces.Actions.Enroll;

namespace MelmeLin.Common.UI.Wizards.Tokens {
    public class EnrollWizardAppletParams : EnrollAppletParams {
        public EnrollWizardAppletParams(): base() {
            // SoPIN is the default unlock method for every new instance.
            UserPinUnlockMethod = UserPinUnlockMethod.SoPIN;
        }

        /// <summary>
        /// Copies the profile's applet settings one by one. Chaining to this() first sets the SoPIN
        /// default, and the unlock method is set to SoPIN again rather than taken from the profile.
        /// </summary>
        public EnrollWizardAppletParams(EnrollAppletParams profileAppletParam): this() {
            AdminPIN = profileAppletParam.AdminPIN;
            AppletGlobalId = profileAppletParam.AppletGlobalId;
            AuthType = profileAppletParam.AuthType;
            ChangeLabel = profileAppletParam.ChangeLabel;
            ChangeUsage = profileAppletParam.ChangeUsage;
            CurrentAdminPIN = profileAppletParam.CurrentAdminPIN;
            EnforceUserPinChange = profileAppletParam.EnforceUserPinChange;
            Enrolled = profileAppletParam.Enrolled;
            InitProfile = profileAppletParam.InitProfile;
            InitType = profileAppletParam.InitType;
            IsInitToken = profileAppletParam.IsInitToken;
            Label = profileAppletParam.Label;
            Usage = profileAppletParam.Usage;
            UserPIN = profileAppletParam.UserPIN;
            UserPinUnlockMethod = UserPinUnlockMethod.SoPIN;
            IsEmptyLabel = profileAppletParam.IsEmptyLabel;
        }

        public bool UnlockUserPIN { get; set; }
        public UserPinUnlockMethod UserPinUnlockMethod { get; set; }

        /// <summary>
        /// A settable slot for an exception from opening the admin session; it stays null until
        /// something assigns it.
        /// </summary>
        public System.Exception OpenAdminSessionException { get; set; }

        public bool RequireEnrollFingers { get; set; }

        public bool ResetUserPIN { get; set; }

        public string PukCode { get; set; }
    }
}
