/*
 * Defines a handler that runs one token command with a context holding the command, token and
 * crypto services, a field collector and a window handle.
 */
using MelmeLin.Admin.Interfaces.UserInput;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions
{
  public interface ITokenCommandHandlerContext
  {
    TokenCommand Command { get; }
    ITokenService TokenService { get; }
    ICryptoService CryptoService { get; }
    ICollectFields Collector { get; }
    object WindowHandle { get; }
  }

  public interface ITokenCommandHandler
  {
    TokenCommandResult Execute(ITokenCommandHandlerContext context);

    /// <summary>
    /// Names the command type this handler accepts, so the handler can be matched against a
    /// command's type.
    /// </summary>
    System.Type SupportedCommandType { get; }
  }
}
