/*
 * Finish page views, numbered from 1, so the default value 0 matches none of them.
 */
namespace MelmeLin.Common.UI.Wizards
{
    public enum FinishPageViewType
    {
        Success = 1,
        Exception = 2,
        SyncReport = 3,
        ErrorSyncReport = 4,
    }
}
