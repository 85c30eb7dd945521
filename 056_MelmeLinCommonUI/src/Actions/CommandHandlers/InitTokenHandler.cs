/*
 * Initializes the current enrollment applet on a token and returns the token's applets read back
 * afterwards. Execute resolves the enroll parameters through the shared WizardContext. Initialize
 * then fills the applet type's init parameters from the profile, label and PINs, opens an admin
 * session with a stored admin PIN and calls InitApplet. Any exception on this path is logged and
 * returned as an ErrorCommandResult instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYRERIX.Common.Tracing;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards.Tokens;

namespace MelmeLin.Common.UI.Actions.CommandHandlers
{
	public class InitTokenHandler : ITokenCommandHandler
	{
		readonly Type _supportedCommandType = typeof(InitTokenCommand);

		readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(InitTokenHandler).Name);

		protected TokenWizardContext WizardContext;
		
		[Trace]
		public InitTokenHandler(
			 TokenWizardContext wizardContext)
		{
			WizardContext = wizardContext;
		}

		[Trace]
		public TokenCommandResult Execute(ITokenCommandHandlerContext handlerContext)
		{
			// Null if the context holds another command type; it is only used to tag an error
			// result.
			var command = handlerContext.Command as InitTokenCommand;
			try
			{
				var enrollAppletParams = handlerContext.GetCurrentEnrollParams(WizardContext);
				if (enrollAppletParams == null)
					throw new Exception(Messages.Common_AppletsNotFound);

				Initialize(handlerContext.TokenService, enrollAppletParams);

				// Runs only after InitApplet succeeds; a read failure here is wrapped and also
				// ends up in the catch below.
				return GetInitTokenResult(handlerContext.TokenService);
			}
			catch (Exception ex)
			{
				_logger.Error(ex);
				return new ErrorCommandResult()
				{
					Command = command,
					ErrorInfo = SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(ex)
				};
			}
		}

		[Trace]
		public Type SupportedCommandType
		{
			get
			{
				return _supportedCommandType;
			}
		}

		[Trace]
		void Initialize(
			ITokenService tokenService,
			EnrollWizardAppletParams enrollAppletParams)
		{
			var applet = WizardContext.GetCurrentApplet(enrollAppletParams);

			if (applet == null)
				throw new Exception(Messages.Common_AppletNotFound);

			// НАСТРОИТЬ ПАРАМЕТРЫ инициализации аплета
			
			var appletType = tokenService.GetSupportedApplets().SingleOrDefault(
                at => string.Equals(at.Id, applet.GlobalId, StringComparison.InvariantCultureIgnoreCase));
			if (appletType == null)
				throw new ArgumentException(
					String.Format("Supported application '{0}' was not found.", applet.GlobalId));

			// Values are written onto these parameter objects in a fixed order. Profile values
			// come first, so the label and PIN calls below overwrite any profile value with the
			// same id.
			var initParams = appletType.InitParams;

			if (enrollAppletParams.InitProfile != null)
				CopyParameters(initParams, enrollAppletParams.InitProfile);

			SetParameterValue(initParams, "label", enrollAppletParams.Label);

			// The callee must assign the out argument even when it fails, so a missing or
			// unreadable profile value is reset to true afterwards.
			var initUserPIN = true;
			if (enrollAppletParams.InitProfile == null ||
				!enrollAppletParams.InitProfile.TryGetProfileValue<bool>("initUserPIN", out initUserPIN))
				initUserPIN = true;
			if (initUserPIN)
				SetParameterValue(initParams, "userPIN", enrollAppletParams.UserPIN);

			// An empty AdminPIN is passed on as null rather than as an empty string.
			SetParameterValue(initParams, "soPIN",
				!String.IsNullOrEmpty(enrollAppletParams.AdminPIN) ?
				enrollAppletParams.AdminPIN : null);

			// ОТКРЫТЬ админскую сессию текущим ПИН
			var currentAdminPIN = enrollAppletParams.CurrentAdminPIN;
			if (!string.IsNullOrEmpty(currentAdminPIN))
			{
				// The value is a tab-separated PIN history. For example, "a\tb" gives two
				// candidates, tried in that order.
				var pins = currentAdminPIN.Split('\t');
				_logger.DebugFormat("Admin PIN history depth: {0}.", pins.Count());

				var supportsChallengeResponse =
					initParams.Any(p => p.Id == "adminIsChalRes");
				// Cleared so that it ends up non-empty only when a session actually opens;
				// otherwise the check after the loop throws.
				currentAdminPIN = null;
				// For each candidate, a plain admin session is tried first, then
				// challenge-response when the applet has an "adminIsChalRes" parameter. The first
				// success stops the loop.
				foreach (var adminPIN in pins)
				{
					try
					{
						tokenService.OpenAdminSession(WizardContext.Token.GlobalId, applet.GlobalId, adminPIN);
						currentAdminPIN = adminPIN;
						break;
					}
					catch
					{
						_logger.WarnFormat("Attempt to open admin session failed for '{0}'.", applet.GlobalId);
					}

					if (supportsChallengeResponse)
					{
					try
					{
						tokenService.OpenAdminSessionCR(WizardContext.Token.GlobalId,
							applet.GlobalId,
							(challenge) => GetResponse(tokenService, challenge, enrollAppletParams, adminPIN));
                        currentAdminPIN = adminPIN;
						break;
					}
					catch (Exception)
					{
						_logger.WarnFormat("Attempt to open C-R admin session failed for '{0}'.", applet.GlobalId);
					}
					}
				}

				if (string.IsNullOrEmpty(currentAdminPIN))
					throw new ArgumentException(String.Format("Failed to open admin session for '{0}'.",
						applet.GlobalId));
			}

            // When no current admin PIN was given, no session is opened and currentSOPIN is set to
            // null.
            SetParameterValue(initParams, "currentSOPIN", currentAdminPIN);
            SetParameterValue(initParams, "wipeAppletOnly", "false");

            DumpInitParams(initParams);

            // ПРОИНИЦИАЛИЗИРОВАТЬ аплет
            tokenService.InitApplet(
				WizardContext.Token.GlobalId,
				applet.GlobalId,
				initParams);
		}

		[Trace]
		string GetResponse(
			ITokenService tokenService,
			string challenge,
			EnrollAppletParams enrollAppletParams,
			string currentAdminPIN)
		{
			// The applet is resolved again each time the token service asks for a response to a
			// challenge.
			var applet = WizardContext.GetCurrentApplet(enrollAppletParams);

			if (applet == null)
				throw new Exception(Messages.Common_AppletNotFound);

			return tokenService.GenerateResponse(challenge, currentAdminPIN, applet.GlobalId);
		}

		InitTokenCommandResult GetInitTokenResult(ITokenService tokenService)
		{
			// ВЫЧИТАТЬ параметры токена
			try
			{
				var token = new Token(
					WizardContext.GetPhysicalToken(tokenService),
					WizardContext.TokenModels);

				return new InitTokenCommandResult()
                {
                    Applets = token.Applets
				};
			}
			catch (Exception ex)
			{
				throw new Exception(
					Messages.InitTokenHandler_TokenParametersReadError, ex);
			}
		}

		[Trace]
		void CopyParameters(IEnumerable<IAppletInitParam> initParams, Profile profile)
		{
			// УСТАНОВИТЬ параметры инициализации из ПРОФИЛЯ
			foreach (var initParam in initParams)
			{
				// Only parameters with a non-null profile value are changed. Booleans are
				// lowercased, so True becomes "true".
				var value = profile.GetProfileValue<object>(initParam.Id);
				if (value != null)
				{
					var text = value.ToString();
					if (value is bool)
						text = text.ToLower();
					initParam.Value = text;
				}
			}
		}
	
		void DumpInitParams(IEnumerable<IAppletInitParam> initParams)
		{
			if (_logger.IsDebugEnabled)
				Helpers.LogInitAppletParams(_logger, initParams);
		}

		void SetParameterValue(
			IEnumerable<IAppletInitParam> initParams,
			string parameterCode,
			string parameterValue)
		{
            // An id the applet does not declare is ignored; if several parameters share an id,
            // only the first is set.
            var param = initParams.FirstOrDefault(p => p.Id == parameterCode);
			if (param != null)
				param.Value = parameterValue;
		}
	}
}
