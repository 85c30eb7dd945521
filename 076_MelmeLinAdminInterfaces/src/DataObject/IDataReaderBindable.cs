/*
 * Contract for types that bind to a SqlDataReader, the SQL Server-specific reader.
 */
using System.Data.SqlClient;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    public interface IDataReaderBindable
    {
        void Bind(SqlDataReader dataReader);
    }
}
