/*
 * Exposes an entity set as a queryable collection with create, add, attach and remove operations,
 * single or in ranges, and a query that skips tracking.
 */
using System.Collections.Generic;
using System.Linq;

using MelmeLin.Admin.Interfaces.EntityFramework;

namespace MelmeLin.Admin.Interfaces.EntityFramework
{
    public interface IDbSet<TEntity> : IQueryable<TEntity>, IEnumerable<TEntity>, IQueryable where TEntity : class
    {
        TEntity Create();
        TEntity Add(TEntity entity);
        void AddRange(IEnumerable<TEntity> entities);
        TEntity Attach(TEntity entity);
        TEntity Remove(TEntity entity);
        void RemoveRange(IEnumerable<TEntity> entities);

        IQueryable<TEntity> AsNoTracking();
    }
}
