/*
 * Contract for a monitor that callers start and stop.
 */
namespace MelmeLin.Client.UI.Extensibility
{
    public interface IThreadMonitor
    {
        void Start();

        void Stop();
    }
}
