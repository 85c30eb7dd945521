/*
 * Drives fingerprint enrollment on a token applet, then checks that the user can authenticate with
 * each newly enrolled finger. Enroll first checks the applet's auth factor, capabilities and bio
 * parameters, then runs one round per finger up to MaxFingers. In each round an enroll dialog from
 * the GetBioFormFactory factory collects templates and writes them to the token through a session
 * from CreateAdminSession. A helper from CreateTokenAuthHelper then runs the user authentication
 * check limited to that finger, and its stored credentials go into UserCredentials. All three
 * delegates must be assigned before Enroll reaches them, and cancelling a dialog ends enrollment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using MelmeLin.CryptoCore.UI;
using log4net;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Common.UI
{
    public class TokenEnrollHelper
    {
        readonly IWin32Window _form;
        readonly ITokenService _tokenService;
        readonly ITokenApplet _applet;
        readonly ILog _logger = LogManager.GetLogger(typeof(TokenEnrollHelper));

        public string AdminPIN { get; set; }
        public string UserPIN { get; set; }
        public TokenCredentials UserCredentials { get; protected set; }
        public Func<ITokenService, ITokenApplet, BioFormFactory> GetBioFormFactory { get; set; }
        public Func<ITokenService, IWin32Window, TokenAuthHelper> CreateTokenAuthHelper { get; set; }
        public Func<ITokenSession> CreateAdminSession { get; set; }
        public bool IsFingerPrintWrite { get; protected set; }

        public TokenEnrollHelper(IWin32Window form, ITokenService tokenService, ITokenApplet applet)
        {
            this._form = form;
            this._tokenService = tokenService;
            this._applet = applet;
        }

        [Trace]
        public EnrollFingerPrintsCommandResult Enroll(
          AuthFactorType authType, string tokenGlobalId)
        {
            _logger.Info(String.Format("Enroll: " +
                "AuthType = {0} tokenGlobalId = {1}",
                authType, tokenGlobalId));

            // Pin-only applets get an empty result without any dialog or token write.
            if (_applet.AuthFactorType == AuthFactorType.Pin)
            {
                _logger.Info("applet.AuthFactorType == AuthFactorType.Pin");
                return new EnrollFingerPrintsCommandResult();
            }

            // Capabilities is a flag set: the masked value is non-zero only when BioAuth is among
            // the flags.
            if (!Convert.ToBoolean(_applet.Capabilities & Capability.BioAuth))
                throw new Exception(Messages.TokenEnrollHelper_BIO_IsNotSupportedByApplet);
            _logger.Info("Check applet.Capabilities & Capability.BioAuth");

            // MaxFingers sets the number of rounds; for example, a value of 2 gives two enroll
            // rounds with forms numbered 1 and 2.
            if (!_applet.MaxFingers.HasValue ||
                _applet.MaxFingers.Value <= 0)
                throw new Exception(Messages.TokenEnrollHelper_ThumpbrintsAreProhibited);

            // FarLevel and ImageQuality are only checked for presence here, not read.
            if (!_applet.FarLevel.HasValue ||
                !_applet.ImageQuality.HasValue)
                throw new Exception(Messages.TokenEnrollHelper_BIO_ParamsNotDefined);

            var requiredFingersCount = _applet.MaxFingers.Value;
            var enrollTemplates = new List<IEnrollTemplate>();

            var formFactory = GetBioFormFactory(_tokenService, _applet);
            _logger.Info("Get bio form factory");

            for (var i = 0; i < requiredFingersCount; i++)
            {
                IEnrollTemplate currentTemplate = null;
                var templateCancelled = false;
                var enrollTemplatesCancelled = false;
                
                // The flag becomes true only when a dialog returns OK with a current template,
                // which ends this round's loop.
                while (!templateCancelled)
                {
                    _logger.Info("Iteration: " + templateCancelled);
                    
                    using (var fingerPrintsForm = formFactory.CreateEnrollForm(i + 1))
                    {
                        _logger.Info("Create enroll form");
    
                        // Templates from earlier rounds are handed to the new form, so it works on
                        // the whole accumulated set.
                        fingerPrintsForm.EnrollTemplates = enrollTemplates.ToArray();
    
                        if (TokenAuthHelper.ShowDialogSafely(fingerPrintsForm, this._form) == DialogResult.OK)
                        {
                            templateCancelled = fingerPrintsForm.CurrentTemplate != null;
                            
                            // OK without a current template shows the dialog again.
                            if (!templateCancelled)
                                continue;

                            // The form's entire template set is written, not just the new one, and
                            // the admin session is disposed right after the write.
                            using (var adminSession = CreateAdminSession())
                                _tokenService.EnrollFingerprints(adminSession, fingerPrintsForm.EnrollTemplates);
    
                            currentTemplate = fingerPrintsForm.CurrentTemplate;
                            // The form's list replaces the local one, so the next round's form
                            // starts from it.
                            enrollTemplates = fingerPrintsForm.EnrollTemplates.ToList();
                        }
                        else
                        {
                            // Cancel leaves this loop; the outer loop then stops after
                            // IsFingerPrintWrite is updated.
                            enrollTemplatesCancelled = true;
                            break;
                        }
                    }
                }

                // True whenever any template was collected, including one from an earlier round
                // when a later round is cancelled.
                IsFingerPrintWrite = enrollTemplates.Count != 0;
                
                _logger.Info("Show auth form");
                
                if (enrollTemplatesCancelled)
                    break;

                using (var userAuth = CreateTokenAuthHelper(_tokenService, _form))
                {
                    // Authentication is limited to the finger enrolled in this round.
                    userAuth.AllowedFingers = new[] { currentTemplate.FingerIndex };
                    userAuth.FormFactory = formFactory;
                    userAuth.AuthType = AuthFactorType.Bio;

                    // For Q_A, an empty UserPIN switches the check to Q_A; otherwise the PIN is
                    // preset on the shared form factory and the check stays Bio, and that preset
                    // stays on the factory for later rounds.
                    if (authType == AuthFactorType.Q_A)
                    {
                        if (String.IsNullOrWhiteSpace(UserPIN))
                        {
                            userAuth.AuthType = AuthFactorType.Q_A;
                        }
                        else
                        {
                            userAuth.FormFactory.PredefinedPinValue = UserPIN;
                        }
                    }

                    userAuth.RunWithAuth(_tokenService, () => _tokenService.CheckUserAuthentication(tokenGlobalId, _applet.AppletId));

                    // Overwritten in every round, so after the loop it holds the last finger's
                    // credentials.
                    UserCredentials = userAuth.GetStoredCredentials(tokenGlobalId);
                }
            }

            return new EnrollFingerPrintsCommandResult();
        }
    }
}
