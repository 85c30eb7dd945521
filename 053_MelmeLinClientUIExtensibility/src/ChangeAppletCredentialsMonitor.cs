/*
 * Periodically finds tokens whose applets need new credentials and hands them to a caller-supplied
 * action. The ThreadMonitor base calls MonitorImpl on its background thread once per timeout. A
 * pass does nothing unless the session is open, then filters the dispatcher's tokens and invokes
 * the action only when some token matches. The initialization flag is ignored, so the first pass
 * behaves like the rest.
 */
using System;
using System.Linq;
using SYRERIX.Common;
using log4net;
using PostSharp.Aspects;
using SYRERIX.Common.Tracing;
using MelmeLin.Admin.Interfaces.Entities;

using MelmeLin.Client.UI.Extensibility.Localization;

namespace MelmeLin.Client.UI.Extensibility
{
    public class ChangeAppletCredentialsMonitor : ThreadMonitor
    {
        private readonly Action<MetaToken[]> _check;
        private readonly ILog _logger;

        [Trace]
        public ChangeAppletCredentialsMonitor(int timeout, Action<MetaToken[]> check)
            : base(timeout)
        {
            // The logger is assigned first because the Logger override returns this field and the
            // constructor logs through it below.
            _logger = LogManager.GetLogger(typeof(ChangeAppletCredentialsMonitor).Name);
            Helpers.CheckNull(check, "check");

            _check = check;
            // The base class sleeps this many milliseconds between passes, so a timeout of 5000
            // gives about one check every five seconds.
            Logger.DebugFormat("Timeout: {0} msec", timeout);
        }

        protected override ILog Logger
        {
            [Trace]
            get
            {
                return _logger;
            }
        }

        [Trace]
        protected override void MonitorImpl(bool initialization)
        {
            try
            {
                // When the session is not opened the pass ends without reading tokens; the next
                // pass retries after the timeout.
                if (CurrentContext.SessionManager.Session != SessionManager.ESessionState.Opened)
                {
                    Logger.DebugFormat("Session is not open. Skip..");
                    return;
                }
                Logger.DebugFormat("Session is open");

                MetaToken[] allTokens = CurrentContext.EventDispatcher.Tokens;
                Logger.DebugFormat("EventDispatcher returned {0} tokens", allTokens.Length);

                // A token qualifies only when it has both a server object and a TAL object, is
                // linked, its server state is exactly InUsage, and at least one applet needs new
                // credentials.
                MetaToken[] tokensRequired = allTokens.Where(
                    token => token.HasServerObject && token.HasTalObject && token.Linked &&
                    token.ServerToken.State == TokenStateMask.InUsage &&
                    token.ServerToken.Applets != null && token.ServerToken.Applets.Any(a => a.NeedCredentialsChange)).ToArray();
                Logger.DebugFormat("We only have {0} tokens after filtering", tokensRequired.Length);

                // With no matching tokens the action is not invoked, so it is never handed an
                // empty array.
                if(!tokensRequired.Any())
                {
                    Logger.Debug("There are no one tokens for checking");
                    return;
                }

                try
                {   
                    // Exceptions from the action are logged and swallowed here, so a failing check
                    // ends the pass normally and the next pass runs on schedule.
                    _check(tokensRequired);
                    Logger.Debug("Checking finished successfully");
                }
                catch(Exception ex)
                {
                    Logger.Error("Checking failed", ex);
                }
            }
            catch (System.Threading.ThreadAbortException)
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
