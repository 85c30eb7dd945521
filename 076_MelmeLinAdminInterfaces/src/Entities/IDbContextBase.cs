/*
 * Base contract shared by the database contexts. It holds connection and timeout settings, hooks
 * that take an IAuditableEntity, and helpers over IDbSet. Raw SQL execution returns arrays,
 * scalars or affected-row counts, with typed results built through IDbDataReaderBindable. Include
 * and AsNoTracking take and return an IQueryable, so they can be chained onto a query.
 */
using System;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.EntityFramework;
using MelmeLin.Common.Database.Dictionaries;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public interface IDbContextBase
    {
        string Owner { get; }

        DbConnection Connection { get; }

        int CommandTimeout { get; set; }

        ScriptProviderBase ScriptProvider { get; }

        /// <summary>
        /// All three hooks accept any IAuditableEntity, which carries nullable CreatedDate,
        /// ModifiedDate and DeletedDate.
        /// </summary>
        void OnCreated(IAuditableEntity entity);

        void OnModified(IAuditableEntity entity);

        void OnDeleted(IAuditableEntity entity);

        /// <summary>
        /// The IEntityBase constraint gives T an int Id to match against, and new() lets the type
        /// be instantiated.
        /// </summary>
        bool ObjectExists<T>(IDbSet<T> t, int id)
            where T : class, IEntityBase, new();

        void UpdateEntity<TEntity>(IDbSet<TEntity> table, TEntity entity) where TEntity : class, new();

        int SaveChanges();

        /// <summary>
        /// The overloads take the SQL as a StringBuilder or a string, and only this one reports
        /// totalCount through an out parameter. Result types need new() and IDbDataReaderBindable,
        /// whose Bind takes a DbDataReader.
        /// </summary>
        TEntity[] ExecuteQueryDirect<TEntity>(StringBuilder sqlQuery, out int totalCount, params object[] args)
            where TEntity : IDbDataReaderBindable, new();

        TEntity[] ExecuteQueryDirect<TEntity>(StringBuilder sqlQuery, params object[] args)
            where TEntity : IDbDataReaderBindable, new();

        TEntity[] ExecuteQueryDirect<TEntity>(string sqlQuery, params object[] args)
            where TEntity : IDbDataReaderBindable, new();

        TEntity ExecuteScalar<TEntity>(string sql, params object[] args);

        int ExecuteNonQuery(string sqlQuery, params object[] args);
        
        TEntity[] ExecuteArray<TEntity>(string sql, params object[] args);

        IQueryable<TEntity> FilterByContainer<TEntity>(IQueryable<TEntity> source,
            Expression<Func<TEntity, string>> parentObjectIdSelector, string parentObjectId);

        /// <summary>
        /// Подставляет путь
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        IQueryable<T> Include<T>(IQueryable<T> source, string path) where T : class;

        /// <summary>
        /// Подставляет путь
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        IQueryable<T> Include<T, TProperty>(IQueryable<T> source, Expression<Func<T, TProperty>> path) where T : class;

        /// <summary>
        /// Отключает отслеживание объектов в контексте EF
        /// </summary>
        /// <typeparam name="T">Тип объектов запроса</typeparam>
        /// <param name="source">Запрос</param>
        /// <returns>IQueryable</returns>
        IQueryable<T> AsNoTracking<T>(IQueryable<T> source) where T : class;

        string[] GetChangedPropertyNames(object entity);
        
        void ImportDataDictionary(DataDictionary dictionary);

        /// <summary>
        /// Returns nothing. Its outcome comes back through two out parameters, an Exception and an
        /// int index.
        /// </summary>
        void SaveEntities<T>(IDbSet<T> dbSet, T[] entities, out Exception breakException, out int breakIndex) where T : class;
    }
}
