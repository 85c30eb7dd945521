/*
 * Holds process-wide service instances behind static read-only properties: Init checks all four
 * arguments, stores the given auth client, then builds the event dispatcher and the session, state
 * and update managers from their settings. Every getter returns null until Init has run, and a
 * second Init call replaces all five instances.
 */
using MelmeLin.Client.UI.Extensibility.SessionManager;
using MelmeLin.Client.UI.Extensibility.StateManager;
using MelmeLin.Client.UI.TokenInventory.EventDispatcher;
using MelmeLin.Client.UI.Extensibility.UpdateManager;
using MelmeLin.Transport.STS;
using SYRERIX.Common;

namespace MelmeLin.Client.UI.Extensibility
{
	public static class CurrentContext
	{
		#region		Fields

		private static IStateManager _stateManager;
		private static ISessionManager _sessionManager;
	    private static IEventDispatcher _eventDispatcher;
		private static IAuth _wsProxy;
		private static IUpdateManager _updateManager;
		#endregion

	    #region		Ext

        public static void Init(
            SessionManagerSettings sessionSettings, 
            TokenInventory.EventDispatcher.IEventDispatcherConfig dispatcherConfig, 
            IAuth wsClient,
            UpdateManagerSettings updateSettings)
        {
            // All checks run before any field is assigned, so a null argument leaves earlier
            // instances in place; a constructor that throws further down leaves only the fields
            // set before it replaced.
            Helpers.CheckNull(sessionSettings, "SessionManagerSettings");
            Helpers.CheckNull(dispatcherConfig, "EvenDispatcherSettings");
            Helpers.CheckNull(wsClient, "wsClient");
            Helpers.CheckNull(updateSettings, "updateSettings");

            _wsProxy = wsClient;
            _eventDispatcher = new EventDispatcher(dispatcherConfig);

            _sessionManager = new SessionManager.SessionManager(sessionSettings);
        	_stateManager = new StateManager.StateManager();
		    _updateManager = new UpdateManager.UpdateManager(updateSettings);
        }

        /// <summary>
        /// Plain field reads with no lazy creation.
        /// </summary>
        public static IStateManager StateManager
        {
			get { return _stateManager; }
        }

        public static ISessionManager SessionManager
        {
            get { return _sessionManager; }
        }

        public static IEventDispatcher EventDispatcher
        {
        	get { return _eventDispatcher; }
        }

        public static IAuth WsProxy
        {
        	get { return _wsProxy; }
        }

        public static IUpdateManager UpdateManager
        {
            get { return _updateManager; }
        }
        
        #endregion
	}
}
