// Written for this build: runs one SQL statement inside the caller's transaction.
using System.Data.Common;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public static class SqlScriptHelper
    {
        public static void ExecuteScript(DbTransaction transaction, int commandTimeout, string script)
        {
            using (var cmd = transaction.Connection.CreateCommand())
            {
                cmd.Transaction = transaction;
                cmd.CommandText = script;
                cmd.CommandTimeout = commandTimeout;
                cmd.ExecuteNonQuery();
            }
        }
    }
}
