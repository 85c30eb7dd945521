/*
 * Normal is 1 and Fast is 2, so Disabled gets 3.
 */
namespace MelmeLin.Client.UI.Extensibility.TokenInventory.PeriodicExecutor
{

    public enum PeriodicMode { Normal = 1, Fast = 2, Disabled }
}
