/*
 * Abstracts database access: opening a context by its interface type, getting a raw connection,
 * reading a message out of a database exception, and building a log rotation provider, with MSSQL
 * and PostgreSQL named as engine types.
 */
using System;
using System.Data.Common;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Maintenance;
using SYRERIX.Common.Host.Interfaces;

namespace MelmeLin.Admin.Interfaces.EntityFramework
{
    public enum ContextDbType
    {
        MSSQL = 0,
        PostgreSQL = 1,
    }

    public interface IDbContextFactory
    {
        /// <summary>
        /// The result is typed as IDbContextBase, so a caller casts it to the requested interface
        /// to reach its sets.
        /// </summary>
        IDbContextBase GetDbContextInstance(
            string connectionString,
            Type contextInterfaceType, 
            int commandTimeout
        );
        
        DbConnection GetDbConnection(string connectionString);

        bool TryParseDbExceptionMessage(Exception ex, out string message);

        ILogRotationProvider CreateLogRotationProvider(
            ICommandContext context,
            ILogRotationTarget target, 
            ILogRetentionPolicy policy
        );
    }
}
