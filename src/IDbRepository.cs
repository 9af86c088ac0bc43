/*
 * Generic store contract: add, save, remove and fetch entities by key, and list them all.
 * SsePubSubAdapter treats a null from GetByKey as nothing stored.
 */
using System.Collections.Generic;

namespace SimpleSharingExtensions
{
    public interface IDbRepository<TEntity, TKey>
    {
        //CRUD
        void Remove(TKey key);
        void Save(TEntity entity);
        void Add(TEntity entity);
        TEntity GetByKey(TKey key);

        //Other needed methods
        List<TEntity> GetAll();
    }
}
