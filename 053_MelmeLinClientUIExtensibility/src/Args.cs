/*
 * Event argument types that carry data from the client UI extension points to their handlers:
 * notification text with icon and exception, plain text, sync reports, commands with token and
 * correlation ids, timer settings, token updates and update check results. Each is a plain holder,
 * and handlers read whatever the raiser set.
 */
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Client.Interfaces;
using System;
using System.Windows.Forms;

namespace MelmeLin.Client.UI.Extensibility
{
	#region ExtensionInfoEventArgs

	public class ExtensionInfoEventArgs : EventArgs
	{
		public string Text { get; set; }
		public ToolTipIcon Icon { get; set; }
		public Exception Ex { get; set; }
		public bool ExplicityShow { get; set; }
		public bool CalledByUser { get; set; }

		/// <summary>
		/// Defaults mark the message as raised by the user and not forced to show, and callers
		/// override them after construction.
		/// </summary>
		public ExtensionInfoEventArgs()
		{
			ExplicityShow = false;
            CalledByUser = true;
		}

		public override string ToString()
		{
            // Null text or a null exception prints as [null], so logging one of these never
            // dereferences a missing exception.
            return string.Format("ExtensionInfoEventArgs(Text={0}, Icon={1}, Ex.Message={2})", Text ?? "[null]", Icon, Ex == null ? "[null]" : Ex.Message);
		}
	}

	#endregion

	#region TextEventArgs

	public class TextEventArgs : EventArgs
	{
		public string Text { get; set; }

		public override string ToString()
		{
			return string.Format("TextEventArgs(Text={0})", Text ?? "[null]");
		}
	}

	#endregion

	#region SyncReportEventArgs

	public class SyncReportEventArgs : EventArgs
    {
        public SyncReport Report { get; set; }
    }

	#endregion

	#region CommandEventArgs

	public class CommandEventArgs : EventArgs
	{
		public ECommandSource Source { get; set; }
		public string Code { get; set; }
		public string TokenId { get; set; }
		public string CorrelationId { get; set; }
		public bool CheckUserSession { get; set; }
	}

	#endregion

	#region TimerSettingsEventArgs

	public class TimerSettingsEventArgs : EventArgs
	{
		public bool BatchProcessingStart { get; set; }
		public bool MustChangeFast { get; set; }
		public bool DelayedStart { get; set; }
	}

	#endregion

	#region TokenUpdateEventArgs

	public class TokenUpdateEventArgs : EventArgs
	{
		public MetaToken Token { get; set; }
	}

	#endregion

    /// <summary>
    /// Holds either an update result or the exception from getting it, depending on which
    /// constructor ran. The other property stays null, so handlers can test Exception first.
    /// </summary>
    public class UpdateInfoEventArgs : EventArgs
    {
        private readonly UpdateInfo _updateInfo;
        private readonly Exception _exception;

        public UpdateInfoEventArgs(UpdateInfo updateInfo)
        {
            _updateInfo = updateInfo;
        }

        public UpdateInfoEventArgs(Exception exception)
        {
            _exception = exception;
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        public UpdateInfo UpdateInfo
        {
            get { return _updateInfo; }
        }
    }
}
