/*
 * Polls the control client for a command addressed to the current OS user and runs it through a
 * matching extension handler. The constructor collects the ITokenCommandHandler extensions into a
 * map keyed by SupportedCommandType. While the client is connected, each monitor cycle fetches at
 * most one command, looks up its handler by the command's exact runtime type, and sends the result
 * back with the request id from the fetch. Any failure within a cycle is logged, and the next
 * cycle tries again.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Client.ControlRemoteClient;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common.Interfaces;
using log4net;
using SYRERIX.Common.Tracing;
using MelmeLin.Common;

namespace MelmeLin.Client.UI.Extensibility
{
	public class WorkstationCommandMonitorSettings
	{
		public int Timeout;
		public ControlClient Client;
		public IExtensionManager ExtensionManager;
	}

    [Trace]
    public class WorkstationCommandMonitor : ThreadMonitor
	{
		readonly ILog _logger = LogManager.GetLogger(typeof(WorkstationCommandMonitor).Name);

		WorkstationCommandMonitorSettings _settings;

		/// <summary>
		/// Matches the exact command type only, so a handler registered for a base type does not
		/// serve a derived command.
		/// </summary>
		readonly ConcurrentDictionary<Type, ITokenCommandHandler> _tokenCommandHandlers;

		// *******************************************************************
		public WorkstationCommandMonitor(WorkstationCommandMonitorSettings settings) : base(settings.Timeout)
		{
			_settings = settings;

			Logger.DebugFormat("Timeout: {0}", _settings.Timeout);
			Logger.DebugFormat("Client: {0}", _settings.Client);

			// регистрируем обработчики команд
			_tokenCommandHandlers = new ConcurrentDictionary<Type, ITokenCommandHandler>();
			foreach (var handler in _settings.ExtensionManager.GetExtensions<ITokenCommandHandler>())
			{
				// If two handlers report the same type, the later one in the extension list
				// replaces the earlier.
				_tokenCommandHandlers[handler.SupportedCommandType] = handler;
			}
		}

		// *******************************************************************
		protected override ILog Logger
		{
			get { return _logger; }
		}

		// *******************************************************************
		protected override void MonitorImpl(bool initialization)
		{
			CheckWorkstationCommand(initialization);
		}

		// *******************************************************************
		void CheckWorkstationCommand(bool initialization)
		{
			try
			{
				if (_settings.Client.Connected)
				{
					try
					{
						Guid requestId = Guid.Empty;
						var osUser = Environment.UserName;
						var command = _settings.Client.GetWorkstationCommand(osUser, out requestId);
						if (command != null)
                    	{
                    		// обрабатываем команду
                    		WorkstationCommandResult result = null;

                    		var context = new WorkstationCommandHandlerContext(command);

                    		// ищем обработчик
                    		ITokenCommandHandler handler;
							// A missing entry and a null entry are treated alike: the exception
							// below is logged by the inner catch, and no result is sent for that
							// request.
							if (_tokenCommandHandlers.TryGetValue(command.GetType(), out handler) && handler != null)
							{
								// The handler must return a WorkstationCommandResult; any other
								// type fails the cast and is logged the same way.
								result = (WorkstationCommandResult)handler.Execute(context);
							}
							else
								throw new Exception("Couldn't find handler for the command of type " + command.GetType().FullName);

							_settings.Client.SendWorkstationCommandResult(result, requestId);
						}
					}
					catch (Exception ex)
					{
						Logger.Error("Unable to obtain client service logical status", ex);
					}
				}
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (Exception)
			{
				throw;
			}
		}
	}
}
