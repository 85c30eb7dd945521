/*
 * Checks for and cancels updates, and reports a ready update, an error, no updates or a finished
 * manual check through events.
 */
using System;

namespace MelmeLin.Client.UI.Extensibility.UpdateManager
{
    public interface IUpdateManager
    {
        bool DisableUpdateNotification { get; set; }

        void CancelUpdate(string userName);

        void CheckUpdates();

        void CheckLastUpdateInfo();

        event EventHandler<UpdateInfoEventArgs> OnUpdateReady;

        event EventHandler<ExceptionEventArgs> OnUpdateError;

        event EventHandler OnNoUpdates;

        event EventHandler OnManualUpdateCheckFinished;

    }
}
