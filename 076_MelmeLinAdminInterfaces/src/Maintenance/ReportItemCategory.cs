/*
 * Severity levels for report items, numbered from Info as 0 to Fatal as 3.
 */
namespace MelmeLin.Admin.Interfaces.Maintenance
{
    public enum ReportItemCategory { Info, Warning, Error, Fatal }
}
