/*
 * Treats both the plain and the error sync report views as sync report views.
 */
namespace MelmeLin.Common.UI.Wizards
{
  public static class FinishPageViewTypeExtension
  {
    public static bool IsSyncReport(this FinishPageViewType viewType)
    {
      return (viewType == FinishPageViewType.SyncReport || viewType == FinishPageViewType.ErrorSyncReport);
    }
  }
}
