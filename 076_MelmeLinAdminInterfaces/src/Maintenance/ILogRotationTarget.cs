/*
 * Describes a table for log rotation: its name, description, date column and excluded columns.
 */
namespace MelmeLin.Admin.Interfaces.Maintenance
{
    public interface ILogRotationTarget
    {
        string TableName { get; }
        string Description { get; }
        string DateColumnName { get; }
        string[] ExcludedColumnNames { get; }
   }
}
