/*
 * Keeps entities in a dictionary under whatever keyOf extracts from them. This is the storage that
 * the SSE library writes through. The example uses one instance for contacts and one for sync
 * records.
 */
using System;
using System.Collections.Generic;
using SimpleSharingExtensions;

namespace Example
{
    /// <summary>
    /// The caller's storage, kept in memory: entities by the key that keyOf gives.
    /// </summary>
    public class MemoryRepository<TEntity, TKey> : IDbRepository<TEntity, TKey>
    {
        private readonly Dictionary<TKey, TEntity> entities = new Dictionary<TKey, TEntity>();
        private readonly Func<TEntity, TKey> keyOf;

        public MemoryRepository(Func<TEntity, TKey> keyOf)
        {
            this.keyOf = keyOf;
        }

        public void Remove(TKey key)
        {
            entities.Remove(key);
        }

        public void Save(TEntity entity)
        {
            // Inserts, or overwrites whatever is already under the same key.
            entities[keyOf(entity)] = entity;
        }

        public void Add(TEntity entity)
        {
            // Unlike Save, throws ArgumentException when the key is already present.
            entities.Add(keyOf(entity), entity);
        }

        public TEntity GetByKey(TKey key)
        {
            TEntity entity;
            // A missing key leaves entity at its default value, which is null for classes, so the
            // caller gets null rather than an exception.
            entities.TryGetValue(key, out entity);
            return entity;
        }

        public List<TEntity> GetAll()
        {
            // Returns a new list, so callers can sort it without touching the store. The order is
            // the dictionary's and is not defined.
            return new List<TEntity>(entities.Values);
        }
    }
}
