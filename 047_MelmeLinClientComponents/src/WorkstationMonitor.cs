/*
 * Runs a workstation synchronization exchange with the server. Do starts an action for the current
 * user, answers each batch of server commands by running a handler chosen by the command's runtime
 * type, and sends the results back until the server reports no more, then finishes the action. A
 * server-supplied sync period replaces the configured wait timeout for later waits. Handlers are
 * collected from the extension manager in the constructor, and BeginSync lets a caller run the
 * same exchange on demand. Every error is logged and kept inside Do.
 */
using SYRERIX.Common;
using SYRERIX.Common.Host;
using System;
using System.Collections.Concurrent;
using System.Linq;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Client.Dispatcher;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common.Interfaces;
using MelmeLin.Transport;

namespace MelmeLin.Client.Components
{
	internal class WorkstationMonitor : BaseMonitor
	{
		private readonly ITransportManager _transportManager;

		/// <summary>
		/// Maps a command type to its handler; when two extensions report the same
		/// SupportedCommandType, the one enumerated later wins.
		/// </summary>
		private readonly ConcurrentDictionary<Type, ITokenCommandHandler> _tokenCommandHandlers;

		private TimeSpan _waitTimeout;

		/// <summary>
		/// Configured wait timeout, kept so that a missing SyncPeriod can restore it after the
		/// server has overridden _waitTimeout.
		/// </summary>
		private TimeSpan _defaultWaitTimeout;

		private TimeSpan _waitBeforeStartTimeout;

		/// <summary>
		/// Read at the start of each Do; null sends a null UserId to the server.
		/// </summary>
		private User _userSession;

		public User UserSession
		{
			get
			{
				return _userSession;
			}
			set
			{
				_userSession = value;
			}
		}

		public WorkstationMonitor(ITransportManager transportManager, IDispatcher dispatcher, IExtensionManager extensionManager)
		{
			SYRERIX.Common.Helpers.CheckNull((object)transportManager, "TransportManager");
			SYRERIX.Common.Helpers.CheckNull((object)dispatcher, "Dispatcher");
			_transportManager = transportManager;
			_tokenCommandHandlers = new ConcurrentDictionary<Type, ITokenCommandHandler>();
			foreach (ITokenCommandHandler extension in extensionManager.GetExtensions<ITokenCommandHandler>())
			{
				_tokenCommandHandlers[extension.SupportedCommandType] = extension;
			}
			IWorkstationCommandTransportProxy transportProxy = extensionManager.GetExtension<IWorkstationCommandTransportProxy>(typeof(WorkstationCommandTransportProxy).FullName);
			// Binds the registered command transport proxy extension to a transport built on the
			// dispatcher.
			transportProxy.Instance = new WorkstationCommandTransport(dispatcher);
		}

		public void BeginSync()
		{
			// Runs the exchange synchronously on the caller's thread.
			Do();
		}

		protected override void HandleConfigBeforeStart(object o)
		{
			WorkstationMonitorConfig workstationMonitorConfig = o as WorkstationMonitorConfig;
			if (workstationMonitorConfig != null)
			{
				_defaultWaitTimeout = workstationMonitorConfig.WaitTimeout;
				_waitTimeout = _defaultWaitTimeout;
				_waitBeforeStartTimeout = workstationMonitorConfig.WaitBeforeStartTimeout;
			}
		}

		protected override void Do()
		{
			try
			{
				if (_transportManager.Proxy == null)
				{
					return;
				}

				Logger.Debug("WorkstationMonitor BeginAction...");
				IClientManager proxy = _transportManager.Proxy;
				WorkstationSyncActionParams actionParams = new WorkstationSyncActionParams();
				int? userId;
				if (_userSession != null)
				{
					userId = _userSession.Id;
				}
				else
				{
					userId = null;
				}

				actionParams.UserId = userId;
				WorkstationActionDataToClient dataToClient = (WorkstationActionDataToClient)proxy.BeginAction(actionParams);
				if (dataToClient != null && dataToClient.Commands != null && dataToClient.Commands.Length != 0)
				{
					Logger.Debug("Starting synchronization...");
					bool hasMore = true;
					while (hasMore)
					{
						WorkstationActionDataToServer dataToServer = WorkstationActionDataToServer.FromDataToClient(dataToClient);
						int? syncPeriod = dataToClient.TypedContext<WorkstationActionContext>().SyncPeriod;
						// For example, SyncPeriod 15 makes the next wait 15 minutes; null falls
						// back to the configured default.
						_waitTimeout = (syncPeriod.HasValue ? TimeSpan.FromMinutes(syncPeriod.Value) : _defaultWaitTimeout);
						if (dataToClient.Commands != null)
						{
							// A TokenCommandResult[] as declared: Mono's serializer refuses the covariant array.
							dataToServer.Results = (from c in dataToClient.Commands
													select (TokenCommandResult)HandleWorkstationCommand(c)).ToArray();
						}

						// Only the first result is checked; an error there aborts the exchange
						// before ProcessAction, so FinishAction is not called and the catch below
						// logs it.
						if (dataToServer.Results != null && dataToServer.Results.Length != 0 && dataToServer.Results[0] is ErrorWorkstationCommandResult)
						{
							throw new Exception(((ErrorWorkstationCommandResult)dataToServer.Results[0]).ErrorInfo);
						}

						ActionDataToClient nextDataToClient;
						// The returned flag drives the loop; the next reply becomes the source for
						// the following round and, after the last round, for FinishAction.
						hasMore = _transportManager.Proxy.ProcessAction(dataToServer, out nextDataToClient);
						dataToClient = (WorkstationActionDataToClient)nextDataToClient;
					}

					_transportManager.Proxy.FinishAction(WorkstationActionDataToServer.FromDataToClient(dataToClient));
					Logger.Debug("Synchronization completed successfully");
				}
				else
				{
					Logger.Debug("Synchronization was not started");
				}
			}
			catch (Exception ex)
			{
				Logger.Error("Error on workstation synchronization", ex);
			}
		}

		private WorkstationCommandResult HandleWorkstationCommand(TokenCommand command)
		{
			Logger.DebugFormat(">> {0}", command.Name);
			WorkstationCommandHandlerContext context = new WorkstationCommandHandlerContext(command);
			ITokenCommandHandler value;
			// Lookup uses the exact runtime type, so a subclass of a supported type finds no
			// handler; a null entry counts as missing, and the exception ends the whole exchange
			// through the catch in Do.
			if (_tokenCommandHandlers.TryGetValue(command.GetType(), out value) && value != null)
			{
				return (WorkstationCommandResult)value.Execute(context);
			}

			throw new Exception("Couldn't find handler for the command of type " + command.GetType().FullName);
		}

		protected override TimeSpan WaitTimeout
		{
			get
			{
				return _waitTimeout;
			}
		}

		protected override TimeSpan WaitBeforeStartTimeout
		{
			get
			{
				return _waitBeforeStartTimeout;
			}
		}
	}
}
