/*
 * Runs an action periodically, with stop and resume, a mode switch, and reconfiguration from any
 * settings subtype.
 */
using System;

namespace MelmeLin.Client.UI.Extensibility.TokenInventory.PeriodicExecutor
{
    public interface IPeriodicExecutor
    {
        void Run(Action action);

        void Stop();

        void Resume();

        void SwitchMode(PeriodicMode mode);

        void Reconfigure<T>(T settings) where T : PeriodicExecutorSettings;
    }
}
