/*
 * Carries the command being handled plus the optional token service, crypto service, field
 * collector and window handle that a handler may need. The two shorter constructors chain to the
 * five-argument one and pass null for whatever they omit, so consumers must be ready for null
 * services, collector or window handle. Setters are protected, so only subclasses can change
 * values after construction.
 */
using MelmeLin.Admin.Interfaces.UserInput;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions {
	public class BaseTokenCommandHandlerContext : ITokenCommandHandlerContext {
		/// <summary>
		/// Sets only the command. The token service, crypto service, collector and window handle
		/// are all null.
		/// </summary>
		public BaseTokenCommandHandlerContext(TokenCommand command)
			: this(command, null, null, null, null) {
		}

		public BaseTokenCommandHandlerContext(TokenCommand command, ITokenService tokenService, ICryptoService cryptoService)
			: this(command, tokenService, cryptoService, null, null) {
		}

		public BaseTokenCommandHandlerContext(TokenCommand command, ITokenService tokenService, ICryptoService cryptoService, ICollectFields collector, object windowHandle) {
		    Command = command;
			TokenService = tokenService;
			CryptoService = cryptoService;
			Collector = collector;
			WindowHandle = windowHandle;
		}

		#region Implementation of ITokenCommandHandlerContext
		public TokenCommand Command { get; protected set; }
		public ITokenService TokenService { get; protected set; }
		public ICryptoService CryptoService { get; protected set; }
		public ICollectFields Collector { get; protected set; }
		public object WindowHandle { get; protected set; }
		#endregion
	}
}
