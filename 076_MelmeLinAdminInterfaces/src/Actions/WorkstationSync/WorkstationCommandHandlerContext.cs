using System;

using MelmeLin.Admin.Interfaces.UserInput;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	/// <summary>
	/// TokenCommandHandlerContext для ClientAgent, так как ClientAgent должен иметь возможность хранить в памяти
	/// команды для своих обработчиков (нам известен тип обработчика).
	/// При других типах обработчиков, таких как WorkstationService, TokenService бросает NotSupportedException.
	/// </summary>
	/// <remarks>
	/// Создавался как разновидность BaseTokenCommandHandlerContext, но тот требует указывать TokenService и CryptoService,
	/// которые для WorkstationCommand обработчиков не имеют смысла.
	/// </remarks>
	public class WorkstationCommandHandlerContext : ITokenCommandHandlerContext {
		/// <summary>
		/// Only the command is stored. All other context members throw when they are read.
		/// </summary>
		public WorkstationCommandHandlerContext(TokenCommand command) {
			m_Command = command;
		}

		#region Implementation of ITokenCommandHandlerContext

		private TokenCommand m_Command;
		public TokenCommand Command {
			get { return m_Command; }
		}

		/// <summary>
		/// Throws NotSupportedException, so workstation handlers must not touch any context member
		/// other than Command.
		/// </summary>
		public ITokenService TokenService {
			get { throw new NotSupportedException(); }
		}

		public ICryptoService CryptoService {
			get { throw new NotSupportedException(); }
		}

		public ICollectFields Collector {
			get { throw new NotSupportedException(); }
		}

		public object WindowHandle {
			get { throw new NotSupportedException(); }
		}

		#endregion
	}
}
