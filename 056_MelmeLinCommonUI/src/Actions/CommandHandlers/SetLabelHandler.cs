/*
 * Runs the set-label command while a token is being enrolled. Execute finds the enrollment
 * parameters for the applet being enrolled and asks the wizard context whether each of two token
 * kinds should be skipped. For the first kind it may unblock the user PIN with a PUK and then sets
 * the label; for the second it only sets the label. It then re-reads the token and returns its
 * applets. Any exception is logged and returned as an ErrorCommandResult rather than thrown.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards.Tokens;
using SYRERIX.Common.Tracing;
using log4net;

namespace MelmeLin.Common.UI.Actions.CommandHandlers
{
    public class SetLabelHandler : ITokenCommandHandler
    {
	    private readonly Type _supportedCommandType;

	    private readonly ILog _logger;

	    protected TokenWizardContext WizardContext;

	    protected ITokenService TokenService;

	    [Trace]
	    public SetLabelHandler(TokenWizardContext wizardContext)
	    {
			// Fixed at construction; SupportedCommandType returns this value.
			_supportedCommandType = typeof(SetLabelCommand);
			_logger = LogManager.GetLogger(typeof(SetLabelHandler).Name);
		    this.WizardContext = wizardContext;
	    }

	    [Trace]
	    public TokenCommandResult Execute(ITokenCommandHandlerContext handlerContext)
	    {
			// Uses a soft cast so a non-Form handle gives null, which is only logged here;
			// SetLabel still needs an IWin32Window and GetTokenAuthHelper needs a Form.
			var form = handlerContext.WindowHandle as Form;
		    _logger.DebugFormat("SetLabelHandler1 m_Window.IsDisposed: {0}",
			    (form == null ? "Form is null" : form.IsDisposed.ToString()));

		    // Stays null until one of the skip checks passes, so an early failure yields an
		    // ErrorCommandResult with a null Command.
		    SetLabelCommand command = null;
		    try
		    {
			    var enrollAppletParams = handlerContext.GetCurrentEnrollParams(WizardContext);
				
				if (!WizardContext.SkipCryptoToken2NotInitialized(_logger, enrollAppletParams))
			    {
					command = (SetLabelCommand)handlerContext.Command;
					UnblockUserPinWithPukCode(handlerContext.TokenService, enrollAppletParams);
					SetLabel(handlerContext.TokenService, enrollAppletParams, (IWin32Window)handlerContext.WindowHandle);
				}

			    // This check does not depend on the first, so if neither skip applies, SetLabel
			    // runs once in each block.
			    if (!WizardContext.SkipDorsarioNotInitialized(_logger, enrollAppletParams))
			    {
					command = (SetLabelCommand)handlerContext.Command;
					SetLabel(handlerContext.TokenService, enrollAppletParams, (IWin32Window)handlerContext.WindowHandle);
				}

			    // Runs whether or not either block ran, so the applet list always comes from a
			    // fresh read of the token.
			    return GetSetLabelResult(handlerContext.TokenService);
			}
		    catch (Exception ex)
		    {
				_logger.Error(ex);
			    return new ErrorCommandResult
			    {
				    Command = command,
					ErrorInfo = SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(ex),
			    };
		    }
	    }

	    [Trace]
	    private void UnblockUserPinWithPukCode(ITokenService tokenService, EnrollWizardAppletParams enrollAppletParams)
	    {
		    if (enrollAppletParams == null)
		    {
			    throw new Exception(Messages.Common_AppletsNotFound);
		    }

			// The PUK path needs all three conditions: unlock requested, PUK chosen as the method,
			// and a non-empty PUK code; otherwise the method does nothing.
			if (enrollAppletParams.UnlockUserPIN && enrollAppletParams.UserPinUnlockMethod == UserPinUnlockMethod.PUK &&
			    !string.IsNullOrEmpty(enrollAppletParams.PukCode))
			{
				var applet = WizardContext.GetCurrentApplet(enrollAppletParams);
				if (applet == null)
				{
					throw new Exception(Messages.Common_AppletNotFound);
				}

				var tokenService2 = tokenService as ITokenService2;
				// The PUK session is only available through ITokenService2, so any other service
				// raises NotSupportedException.
				if (!(tokenService is ITokenService2))
				{
					throw new NotSupportedException(Messages.Common_PukIsNotSupported);
				}
				// The session is opened with PUK authentication and disposed at once; the empty
				// block does no work inside it.
				using (tokenService2.OpenSession(WizardContext.Token.GlobalId, applet.GlobalId, TokenAuthType.PUK, enrollAppletParams.PukCode))
				{
				}
			}
	    }

	    [Trace]
		private void SetLabel(ITokenService tokenService, EnrollWizardAppletParams enrollAppletParams, IWin32Window window)
		{
			var currTokensService = tokenService;

			var enrollParams = enrollAppletParams;
			if (enrollParams == null)
			{
				throw new Exception(Messages.Common_AppletsNotFound);
			}

			var applet = WizardContext.GetCurrentApplet(enrollParams);
			if (applet == null)
			{
				throw new Exception(Messages.Common_AppletNotFound);
			}

			var physicalApplet = WizardContext.GetCurrentPhysicalApplet(enrollParams);

			if (physicalApplet == null)
			{
				throw new Exception(Messages.Common_AppletNotFound);
			}

			// An applet without the Auth capability is only logged and skipped, so its label stays
			// unchanged and no error is raised.
			if (!physicalApplet.Capabilities.HasFlag(Capability.Auth))
			{
				_logger.WarnFormat("Applet '{0}' doesn't have auth service.", physicalApplet.DisplayName);
				return;
			}

			var authHelper = GetTokenAuthHelper(currTokensService, enrollParams, window);
			// The using block disposes the helper on both success and failure.
			using (authHelper)
			{
			    try
			    {
					authHelper.RunWithAuth(currTokensService, () =>
					{
						currTokensService.SetLabel(WizardContext.Token.GlobalId, applet.GlobalId, enrollParams.Label);
					});
				    // Runs only after RunWithAuth returns, so the context keeps the credentials of
				    // the authentication that succeeded.
				    WizardContext.UserCredentials = authHelper.GetStoredCredentials(WizardContext.Token.GlobalId);
			    }
			    catch (Exception exc)
			    {
				    // Wraps every failure, including the credentials read, in one localized
				    // message and keeps the original as the inner exception.
				    throw new Exception(Messages.SetLabelHandler_SetLabelError, exc);
			    }
			}
		}

	    private SetLabelCommandResult GetSetLabelResult(ITokenService tokenService)
	    {
		    try
		    {
				// Builds the result from the physical token as it is read now, combined with the
				// token models.
				var token = new Token(WizardContext.GetPhysicalToken(tokenService), WizardContext.TokenModels);
			    return new SetLabelCommandResult
			    {
				    Applets = token.Applets,
			    };
		    }
		    catch (Exception exc)
		    {
				throw new Exception(Messages.InitTokenHandler_TokenParametersReadError, exc);
		    }

	    }

	    #region Implementation of ITokenCommandHandler

	    [Trace]
	    public Type SupportedCommandType
	    {
		    get { return _supportedCommandType; }
	    }

		#endregion

	    /// <summary>
	    /// Virtual so a subclass can supply its own helper; the direct cast throws
	    /// InvalidCastException if the window is not a Form.
	    /// </summary>
	    protected virtual TokenAuthHelper GetTokenAuthHelper(ITokenService tokenService, EnrollAppletParams enrollAppletParams, IWin32Window window)
	    {
		    var credentials = WizardContext.GetTokenCredentials();

		    var helper = new TokenAuthHelper((Form)window, tokenService, enrollAppletParams.Label, credentials, true)
			    {
				    AuthType = enrollAppletParams.AuthType,
				    GetAppletUsage = (tokenId, appletId) => enrollAppletParams.Usage,
			    };

		    return helper;
	    }
	}
}
