/*
 * Each extension method checks that dbContext is given, then passes the source query and its
 * argument to the IDbContextBase method of the same name and returns the query that method builds.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using MelmeLin.Admin.Interfaces.Entities;
using SYRERIX.Common;

namespace MelmeLin.Admin.Interfaces.EntityFramework
{
    using System.Data.Entity;

    /// <summary>
    /// EntityFramework 4 extension methods for IQueryable
    /// </summary>
    public static class QueryableExtensions
    {
        /// <summary>
        /// LinqToEntities extension: Include
        /// </summary>
        public static IQueryable<T> Include<T>(this IQueryable<T> source, string path, IDbContextBase dbContext) where T : class
        {
            // This check comes first because the next line calls a method on dbContext.
            Helpers.CheckNull(dbContext, "dbContext");

            // The include path string is passed on unchanged.
            return dbContext.Include(source, path);
        }

        /// <summary>
        /// LinqToEntities extension: Include
        /// </summary>
        public static IQueryable<T> Include<T, TProperty>(this IQueryable<T> source, Expression<Func<T, TProperty>> path, IDbContextBase dbContext) where T : class
        {
            Helpers.CheckNull(dbContext, "dbContext");

            // The lambda path is passed on as an expression tree, not compiled.
            return dbContext.Include(source, path);
        }

        /// <summary>
        /// LinqToEntities extension: AsNoTracking
        /// </summary>
        public static IQueryable<T> AsNoTracking<T>(this IQueryable<T> source, IDbContextBase dbContext) where T : class
        {
            Helpers.CheckNull(dbContext, "dbContext");

            // The method returns the context's query, not source, so callers must use the returned
            // value.
            return dbContext.AsNoTracking<T>(source);
        }
    }
}
